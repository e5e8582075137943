// Stand-in for the host parameter framework: the attributes that hold a file's values.
using System;

namespace ParametersManager.Valorizations.Attributes {

    public interface IAttribute {
        bool AsBoolean();
        string AsString();
        byte[] AsBytes();
        void ChangeFrom(object source, object value);
    }

    /// <summary>
    /// Holds a value and its width in bytes; refuses a new value that does not fit that width.
    /// </summary>
    public class ValueAttribute : IAttribute {

        public object Value { get; private set; }
        public int Width { get; }

        public ValueAttribute(object value, int width) {
            Value = value;
            Width = width;
        }

        public bool AsBoolean() {
            return Convert.ToBoolean(Value);
        }

        public string AsString() {
            return Convert.ToString(Value);
        }

        /// <summary>
        /// The value's bytes, low byte first, as many as its width.
        /// </summary>
        public byte[] AsBytes() {
            ulong value = Convert.ToUInt64(Value);
            byte[] bytes = new byte[Width];
            for (int i = 0; i < Width; i++) {
                bytes[i] = (byte)(value >> (8 * i));
            }
            return bytes;
        }

        public void ChangeFrom(object source, object value) {
            if (Convert.ToUInt64(value) >> (8 * Width) != 0) {
                throw new OverflowException(value + " does not fit in " + Width + " bytes");
            }
            Value = value;
        }
    }
}
