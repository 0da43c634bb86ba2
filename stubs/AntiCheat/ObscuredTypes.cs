// Stand-in for the Anti-Cheat Toolkit's obscured types: a plain stand-in written from what the game's scripts call; values are held as they are, not encrypted.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        int value;

        public ObscuredInt(int value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt obscured)
        {
            return obscured.value;
        }

        public bool Equals(ObscuredInt other)
        {
            return value == other.value;
        }

        public override bool Equals(object obj)
        {
            if (obj is ObscuredInt o)
                return value == o.value;
            return obj is int i && value == i;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value.ToString();
        }

        public string ToString(string format)
        {
            return value.ToString(format);
        }
    }

    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        float value;

        public ObscuredFloat(float value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat obscured)
        {
            return obscured.value;
        }

        public bool Equals(ObscuredFloat other)
        {
            return value.Equals(other.value);
        }

        public override bool Equals(object obj)
        {
            if (obj is ObscuredFloat o)
                return value.Equals(o.value);
            return obj is float f && value.Equals(f);
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value.ToString();
        }

        public string ToString(string format)
        {
            return value.ToString(format);
        }
    }

    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        bool value;

        public ObscuredBool(bool value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool(value);
        }

        public static implicit operator bool(ObscuredBool obscured)
        {
            return obscured.value;
        }

        public bool Equals(ObscuredBool other)
        {
            return value == other.value;
        }

        public override bool Equals(object obj)
        {
            if (obj is ObscuredBool o)
                return value == o.value;
            return obj is bool b && value == b;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }

    [Serializable]
    public sealed class ObscuredString : IEquatable<ObscuredString>
    {
        string value;

        public ObscuredString(string value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredString(string value)
        {
            if (value == null)
                return null;
            return new ObscuredString(value);
        }

        public static implicit operator string(ObscuredString obscured)
        {
            if (obscured is null)
                return null;
            return obscured.value;
        }

        public string[] Split(params char[] separator)
        {
            return value.Split(separator);
        }

        public bool Equals(ObscuredString other)
        {
            return other is not null && value == other.value;
        }

        public override bool Equals(object obj)
        {
            if (obj is ObscuredString o)
                return value == o.value;
            return obj is string s && value == s;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value;
        }
    }
}
