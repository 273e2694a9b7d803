/*
 * Holds a shared string constant, "*", for this namespace's database code.
 */
namespace CalraNor.Database
{
    public class DbDefines
    {
        public static readonly string ALL_FIELD = "*";
    }
}
