using System;
using System.Collections.Generic;

namespace SymeBex.Droid
{
    /// <summary>
    /// Orders cameras by the name they are shown with.
    /// </summary>
    public class CameraInfoComparer : IComparer<CameraInfo>
    {
        public int Compare(CameraInfo x, CameraInfo y)
            => string.Compare(x?.PreferredName, y?.PreferredName, StringComparison.OrdinalIgnoreCase);
    }
}
