/*
 * A mutable pair of key and value strings; the constructor sets both, and either can change later.
 */
namespace CalraNor.Common
{
    /// <summary>
    /// 键值对信息
    /// </summary>
    public class PairInfo
    {
        public string Key { get; set; }

        public string Value { get; set; }

        public PairInfo(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }
}
