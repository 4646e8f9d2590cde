/*
 * Holds a single compile-time version string for the BeadSort code.
 */
namespace BeadSort
{
    public class Const
    {
        public const string version = "1.2";
    }
}
