/// <summary>
/// The updater's strings, looked up by id.
/// </summary>
internal static class StringTable
{
    /// <summary>
    /// Maps each id to its string; any other id gives string.Empty.
    /// </summary>
    public static string Get(int id) => id switch
    {
        545707656 => "Error while discovering cameras:",
        545707715 => " ",
        545707733 => "_",
        545707742 => "SoldeNia",
        545707771 => @"^(\D+?)\s*(R\d+)\s*(.*)$",
        545708371 => "UpdaterText",
        545708452 => "RayfinUpdater.Properties.Resources",
        _ => string.Empty
    };
}
