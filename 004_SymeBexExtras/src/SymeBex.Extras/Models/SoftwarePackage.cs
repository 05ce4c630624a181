namespace SymeBex.Extras.Models
{
    /// <summary>
    /// A software package offered for the camera, as a PackageItemView shows it.
    /// </summary>
    public class SoftwarePackage
    {
    }
}
