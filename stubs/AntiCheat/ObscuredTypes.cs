// Stand-in for the Anti-Cheat Toolkit's obscured types: a plain stand-in written from what the game's scripts call; values are held as they are, not encrypted.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt
    {
        int value;

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt { value = value };
        }

        public static implicit operator int(ObscuredInt obscured)
        {
            return obscured.value;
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
    public struct ObscuredFloat
    {
        float value;

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat { value = value };
        }

        public static implicit operator float(ObscuredFloat obscured)
        {
            return obscured.value;
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }

    [Serializable]
    public struct ObscuredBool
    {
        bool value;

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool { value = value };
        }

        public static implicit operator bool(ObscuredBool obscured)
        {
            return obscured.value;
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }

    [Serializable]
    public sealed class ObscuredString
    {
        string value;

        public static implicit operator ObscuredString(string value)
        {
            return value == null ? null : new ObscuredString { value = value };
        }

        public static implicit operator string(ObscuredString obscured)
        {
            return obscured is null ? null : obscured.value;
        }

        public string[] Split(params char[] separator)
        {
            return value.Split(separator);
        }

        public override string ToString()
        {
            return value;
        }
    }
}
