/// <summary>
/// A view position type with a single MIDDLE value.
/// </summary>
public enum FeatureViewPosType
{
    MIDDLE
}
