public enum WheelDriver
{
    Front,
    Back,
    All
}
