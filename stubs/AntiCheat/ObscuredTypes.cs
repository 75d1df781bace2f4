// Stand-in for the Anti-Cheat Toolkit's obscured types: each holds its value as it is, no encoding.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// No struct here overrides ToString, so ToString gives the type name, unlike the Anti-Cheat
    /// Toolkit, which returns the value as text.
    /// </summary>
    public struct ObscuredInt
    {
        readonly int value;
        ObscuredInt(int value) { this.value = value; }
        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.value; }
    }

    public struct ObscuredFloat
    {
        readonly float value;
        ObscuredFloat(float value) { this.value = value; }
        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.value; }
    }

    public struct ObscuredDouble
    {
        readonly double value;
        ObscuredDouble(double value) { this.value = value; }
        public static implicit operator ObscuredDouble(double value) { return new ObscuredDouble(value); }
        public static implicit operator double(ObscuredDouble value) { return value.value; }
    }

    public struct ObscuredString
    {
        readonly string value;
        ObscuredString(string value) { this.value = value; }
        public static implicit operator ObscuredString(string value) { return new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return value.value; }
    }
}
