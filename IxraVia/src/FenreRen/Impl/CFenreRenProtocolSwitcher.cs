using System;
using System.IO;
using System.Text;

namespace FenreRen.Impl
{
    /// <summary>
    /// Builds and reads the frames sent over the pipe. A binary frame is the command byte, the
    /// method byte, then each value after its Const.DATA_TYPE tag; a text frame is the command
    /// followed by its values, one a line.
    /// </summary>
    public class CFenreRenProtocolSwitcher
    {
        private const char TEXT_SEPARATOR = '\n';

        private MemoryStream mStream;
        private BinaryWriter mWriter;
        private BinaryReader mReader;
        private StringBuilder mText;

        public CFenreRenProtocolSwitcher(byte[] data)
        {
            mStream = new MemoryStream(data);
            mReader = new BinaryReader(mStream, Encoding.UTF8);
        }

        private CFenreRenProtocolSwitcher()
        {
            mStream = new MemoryStream();
            mWriter = new BinaryWriter(mStream, Encoding.UTF8);
        }

        public static CFenreRenProtocolSwitcher start(int cmd)
        {
            CFenreRenProtocolSwitcher ps = new CFenreRenProtocolSwitcher();
            ps.mWriter.Write((byte)cmd);
            return ps;
        }

        public CFenreRenProtocolSwitcher aMethod(byte method)
        {
            mWriter.Write(method);
            return this;
        }

        public CFenreRenProtocolSwitcher aInt(int value)
        {
            mWriter.Write((byte)Const.DATA_TYPE.DTINT);
            mWriter.Write(value);
            return this;
        }

        public CFenreRenProtocolSwitcher aFloat(float value)
        {
            mWriter.Write((byte)Const.DATA_TYPE.DTFLOAT);
            mWriter.Write(value);
            return this;
        }

        public CFenreRenProtocolSwitcher aStr(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? "");
            mWriter.Write((byte)Const.DATA_TYPE.DTSTRING);
            mWriter.Write(bytes.Length);
            mWriter.Write(bytes);
            return this;
        }

        public CFenreRenProtocolSwitcher aBytes(byte[] value)
        {
            mWriter.Write((byte)Const.DATA_TYPE.DTBYTES);
            mWriter.Write(value.Length);
            mWriter.Write(value);
            return this;
        }

        public byte[] end()
        {
            mWriter.Flush();
            return mStream.ToArray();
        }

        public byte getCmd()
        {
            mStream.Position = 0;
            return mReader.ReadByte();
        }

        /// <summary>
        /// Reads the method byte, wherever the reading stood, and leaves it at the first value.
        /// </summary>
        public byte getMethod()
        {
            mStream.Position = 1;
            return mReader.ReadByte();
        }

        public bool hasNextParam()
        {
            return mStream.Position < mStream.Length;
        }

        public byte getNextParamAsByte()
        {
            return mReader.ReadByte();
        }

        public int getNextParamAsInt()
        {
            return mReader.ReadInt32();
        }

        public float getNextParamAsFloat()
        {
            return mReader.ReadSingle();
        }

        public string getNextParamAsString()
        {
            return Encoding.UTF8.GetString(getNextParamAsBytes());
        }

        public byte[] getNextParamAsBytes()
        {
            return mReader.ReadBytes(mReader.ReadInt32());
        }

        /// <summary>
        /// Reads the next value's tag and then the value; a value of another type throws, as the
        /// frame is then not the one the caller expects.
        /// </summary>
        public int getNextInt()
        {
            expect(Const.DATA_TYPE.DTINT);
            return getNextParamAsInt();
        }

        public float getNextFloat()
        {
            expect(Const.DATA_TYPE.DTFLOAT);
            return getNextParamAsFloat();
        }

        public string getNextString()
        {
            expect(Const.DATA_TYPE.DTSTRING);
            return getNextParamAsString();
        }

        public byte[] getNextBytes()
        {
            expect(Const.DATA_TYPE.DTBYTES);
            return getNextParamAsBytes();
        }

        private void expect(Const.DATA_TYPE type)
        {
            byte tag = getNextParamAsByte();
            if (tag != (byte)type)
                throw new InvalidDataException("expected " + type + ", found tag " + tag);
        }

        public static CFenreRenProtocolSwitcher start2(string cmd)
        {
            CFenreRenProtocolSwitcher ps = new CFenreRenProtocolSwitcher();
            ps.mText = new StringBuilder(cmd);
            return ps;
        }

        public CFenreRenProtocolSwitcher aStr2(string value)
        {
            mText.Append(TEXT_SEPARATOR).Append(value);
            return this;
        }

        public CFenreRenProtocolSwitcher aInt2(int value)
        {
            return aStr2(value.ToString());
        }

        public string end2()
        {
            return mText.ToString();
        }

        /// <summary>
        /// Splits a text frame back into its command and values.
        /// </summary>
        public static string[] parse2(string protocol)
        {
            return protocol.Split(TEXT_SEPARATOR);
        }
    }
}
