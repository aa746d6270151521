public enum PlayMethod
{
    Normal,
    KnockOut,
    TimeTrail
}
