/// <summary>
/// Sets the inherited enumType to StrobeStates, so the converter handles that enum.
/// </summary>
public sealed class StrobeStatesViewModel : EnumConverter
{
    #region Constructors

    public StrobeStatesViewModel()
    {
        enumType = typeof(SymeBex.Enums.StrobeStates);
    }

    #endregion Constructors
}
