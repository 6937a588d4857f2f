// Stand-in for CodeStage Anti-Cheat's ObscuredInt: an int kept XORed with a random key in memory.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        private static readonly System.Random keys = new System.Random();
        private int cryptoKey;
        private int hiddenValue;

        public static implicit operator ObscuredInt(int value)
        {
            int key = keys.Next();
            return new ObscuredInt { cryptoKey = key, hiddenValue = value ^ key };
        }

        public static implicit operator int(ObscuredInt value) { return value.hiddenValue ^ value.cryptoKey; }
        public static ObscuredInt operator ++(ObscuredInt value) { return (int)value + 1; }
    }
}
