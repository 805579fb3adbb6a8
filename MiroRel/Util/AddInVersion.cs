#region

using System;
using System.Reflection;

#endregion

namespace MiroRel.Util
{
    /// <summary>
    /// Splits the assembly version into four integers, e.g. 2020.1.3.7 gives Year 2020, Major 1,
    /// Minor 3, Build 7.
    /// </summary>
    public static class AddInVersion
    {
        public static readonly int
            Year = int.Parse(
                Assembly.GetExecutingAssembly().GetName().Version.ToString().Split(new[] { '.' })[0]),
            Major = int.Parse(
                Assembly.GetExecutingAssembly().GetName().Version.ToString().Split(new[] { '.' })[1]),
            Minor = int.Parse(
                Assembly.GetExecutingAssembly().GetName().Version.ToString().Split(new[] { '.' })[2]),
            Build = int.Parse(
                Assembly.GetExecutingAssembly().GetName().Version.ToString().Split(new[] { '.' })[3]);
    }
}
