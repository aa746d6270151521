/// <summary>
/// Sound effects, in the order AudioController indexes its sources.
/// </summary>
public enum AudioType
{
    Button_Press,
    CountDown321,
    CountDownGo,
    Shatu,
    Coin,
    Money
}
