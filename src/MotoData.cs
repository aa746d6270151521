public class MotoData
{
    public const int MOTO_COUNT = 6;

    public static float getCurrentMotoValue(int motoID, int index, int level)
    {
        return 0f;
    }
}
