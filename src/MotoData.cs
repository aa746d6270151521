public class MotoData
{
    public const int MOTO_COUNT = 6;

    // per moto: top speed (km/h), acceleration, motor torque, handling, brake torque
    private static float[,] motoValues = new float[,]
    {
        { 110f, 5f, 250f, 6f, 900f },
        { 125f, 6f, 280f, 6f, 1000f },
        { 140f, 6f, 310f, 7f, 1100f },
        { 155f, 7f, 340f, 7f, 1200f },
        { 170f, 8f, 370f, 8f, 1300f },
        { 185f, 9f, 400f, 9f, 1400f }
    };

    public static float getCurrentMotoValue(int motoID, int index, int level)
    {
        return motoValues[motoID, index] * (1f + 0.05f * level);
    }
}
