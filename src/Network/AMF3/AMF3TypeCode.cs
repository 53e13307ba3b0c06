/*
 * Names the one-byte type markers of the AMF3 serialization format, so code that reads or writes
 * the byte stream can compare a marker with a named constant rather than a raw number.
 */
using System;

namespace Network.AMF3
{
    public class AMF3TypeCode
    {
        public const byte Undefined = 0x00;
        public const byte Null = 0x01;
        public const byte BooleanFalse = 0x02;
        public const byte BooleanTrue = 0x03;
        public const byte Integer = 0x04;
        public const byte Number = 0x05;
        public const byte String = 0x06;
        public const byte Xml2 = 0x07;
        public const byte DateTime = 0x08;
        public const byte Array = 0x09;
        public const byte Object = 0x0A;
        public const byte Xml = 0x0B;
        public const byte ByteArray = 0x0C;
    }
}
