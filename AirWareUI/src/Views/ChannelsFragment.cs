/*
 * Two internal enums: channel-name ids for three gyro entries, and start bytes for a command and
 * reply exchange.
 */
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Java.Util;
using AirWare.UI.Util;

namespace AirWare.UI.Views
{
    internal enum ChNameId
    {
        /// <summary>
        /// Consecutive ids 33 to 35.
        /// </summary>
        Gyro1 = 33,
        Gyro2 = 34,
        Gyro3 = 35,
    }

    internal enum StartByte
    {
        /// <summary>
        /// Commands run from 0x00 to 0x0B.
        /// </summary>
        BL_START_BYTE_ECHO = 0x00,
        BL_START_BYTE_ID_REQUEST = 0x01,
        BL_START_BYTE_CABLE_DISCOVERY = 0x02,
        BL_START_BYTE_ENCRYPT_CMD = 0x03,
        BL_START_BYTE_ERASE_CMD = 0x04,
        BL_START_BYTE_WRITE_CMD = 0x05,
        BL_START_BYTE_CHECK_PRODUCT = 0x06,
        BL_START_BYTE_ERASE_CRYPT = 0x07,
        BL_START_BYTE_WRITE_CRYPT = 0x08,
        BL_START_BYTE_GO_CMD = 0x09,
        BL_START_BYTE_ERASE_CRYPT_DEF = 0x0A,
        BL_START_BYTE_WRITE_CRYPT_DEF = 0x0B,

        /// <summary>
        /// For commands 0x01 to 0x0B the reply byte is the command plus 0x85; for example,
        /// WRITE_CMD 0x05 + 0x85 = 0x8A, WRITE_ACK. ECHO has no matching reply.
        /// </summary>
        BL_START_BYTE_ID_REQUEST_ACK = 0x86,
        BL_START_BYTE_CABLE_ACK = 0x87,
        BL_START_BYTE_ENCRYPT_ACK = 0x88,
        BL_START_BYTE_ERASE_ACK = 0x89,
        BL_START_BYTE_WRITE_ACK = 0x8A,
        BL_START_BYTE_PRODUCT_ACK = 0x8B,
        BL_START_BYTE_ERASE_CRYPT_ACK = 0x8C,
        BL_START_BYTE_WRITE_CRYPT_ACK = 0x8D,
        BL_START_BYTE_GO_ACK = 0x8E,
        BL_START_BYTE_ERASE_CRYPT_DEF_ACK = 0x8F,
        BL_START_BYTE_WRITE_CRYPT_DEF_ACK = 0x90,

        /// <summary>
        /// One shared negative reply, below every ACK value.
        /// </summary>
        BL_START_BYTE_NACK = 0x80,
    }
}
