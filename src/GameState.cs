/// <summary>
/// Menu screen states, plus Pause, which stops time during races.
/// </summary>
public enum GameState
{
    HomePage,
    CareerUI,
    QuickStart,
    SelectMoto,
    Pause
}
