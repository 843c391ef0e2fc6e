/*
 * Declares the native entry points of the libsg3v2air library and wraps its field reads and
 * writes, so callers can exchange marshalled structs, byte arrays and short arrays with the
 * channel processor by 32-bit field id. Field ids come from GetFieldId through the native
 * makeFieldId and are then passed to ReadField or to the WriteField family. Each of those wrappers
 * copies data through a block of unmanaged heap that it allocates and frees itself. Reads retry
 * timeouts with a growing sleep and fall back to a new instance of the type. Writes retry a serial
 * timeout once and throw if that retry fails. Two static counters, writeCount and _readErrorCount,
 * are shared by all callers, and the read error count decides when refreshLibSG3 is called.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using IXInterface.Constants;

namespace IX20Implementation
{
    public static class LibSg3v2Protocol
    {
        /// <summary>
        /// Signature for the event handler passed to the init functions as a function pointer. The
        /// delegate instance must stay reachable for as long as the native library may call it,
        /// because a collected delegate leaves a dangling function pointer.
        /// </summary>
        public delegate void EventCallback(byte id, IntPtr payload);

        public delegate void TelemetryCallback(byte id, IntPtr payload);

        /// <summary>
        /// Opens the library on a single port. Both callback arguments take function pointers, for
        /// example from Marshal.GetFunctionPointerForDelegate on EventCallback and
        /// TelemetryCallback instances. CharSet.Auto chooses how portName is marshalled, so its
        /// encoding depends on the platform.
        /// </summary>
        [DllImport("libsg3v2air", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern SG3Error initLibSG3(string portName,
                                                 int baudrate,
                                                 IntPtr callback,
                                                 IntPtr telemetryCallback);

        /// <summary>
        /// Variant that takes separate UART and USB ports, each with its own baud rate, plus the
        /// same two callback pointers.
        /// </summary>
        [DllImport("libsg3v2air", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern SG3Error initLibSG3_Ex(string uartPortName,
                                                    int uartBaudRate,
                                                    string usbPortName,
                                                    int usbBaudRate,
                                                    IntPtr callback,
                                                    IntPtr telemetryCallback);

        /// <summary>
        /// Adds a second USB port name, and both USB ports share the single usbBaudRate.
        /// </summary>
        [DllImport("libsg3v2air", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern SG3Error initLibSG3_Ex2(string uartPortName,
                                                    int uartBaudRate,
                                                    string usbPortName,
                                                    string usbPortName2,
                                                    int usbBaudRate,
                                                    IntPtr callback,
                                                    IntPtr telemetryCallback);

        [DllImport("libsg3v2air")]
        public static extern void termLibSG3();

        /// <summary>
        /// ReadFieldAttempt calls this after a run of unknown read errors.
        /// </summary>
        [DllImport("libsg3v2air")]
        public static extern void refreshLibSG3();

        [DllImport("libsg3v2air")]
        public static extern SG3Error getSG3LibraryVersion(out byte major, out byte minor, out byte build);

        [DllImport("libsg3v2air")]
        public static extern SG3Error getSG3ProtocolVersion(out byte version, out bool local);

        [DllImport("libsg3v2air")]
        public static extern SG3Error startBind();

        [DllImport("libsg3v2air")]
        public static extern SG3Error enableRFCommunications(bool enabled);

        [DllImport("libsg3v2air")]
        public static extern SG3Error saveModelToFlash();

        /// <summary>
        /// Builds the 32-bit field id used by every read and write below from four byte-sized
        /// parts. GetFieldId is the managed wrapper that narrows its arguments to these bytes.
        /// </summary>
        [DllImport("libsg3v2air")]
        public static extern uint makeFieldId(byte id, byte idIndex, byte subId, byte subIdIndex);

        #region Field Write

        /// <summary>
        /// Length is in bytes and the timeout is in milliseconds. The write wrappers pass
        /// DEFAULT_TIMEOUT here when they are given 0.
        /// </summary>
        [DllImport("libsg3v2air")]
        public static extern SG3Error writeFieldMulti(uint fieldID, IntPtr data, uint dataLen, uint timeoutMs);

        [DllImport("libsg3v2air")]
        public static extern SG3Error writeFieldByte(uint fieldID, byte inData, uint timeoutMs);

        [DllImport("libsg3v2air")]
        public static extern SG3Error writeFieldByteNoResponse(uint fieldID, byte inData, uint timeoutMs);

        /// <summary>
        /// Unlike writeFieldMulti, the length is a single byte and there is no timeout, so a
        /// payload sent through this call is limited to 255 bytes.
        /// </summary>
        [DllImport("libsg3v2air")]
        public static extern SG3Error writeFieldMultiNoResponse(uint fieldID, IntPtr pData, byte dataLen);

        [DllImport("libsg3v2air")]
        public static extern SG3Error writeFieldSByte(uint fieldID, sbyte inData, uint timeoutMs);

        [DllImport("libsg3v2air")]
        public static extern SG3Error writeFieldWord(uint fieldID, ushort inData, uint timeoutMs);

        [DllImport("libsg3v2air")]
        public static extern SG3Error writeFieldSWord(uint fieldID, short inData, uint timeoutMs);

        [DllImport("libsg3v2air")]
        public static extern SG3Error writeFieldDWord(uint fieldID, uint inData, uint timeoutMs);

        [DllImport("libsg3v2air")]
        public static extern SG3Error writeFieldSDWord(uint fieldID, int inData, uint timeoutMs);

        #endregion

        #region Field Read

        /// <summary>
        /// The overloads differ in their buffer type. The IntPtr forms read into unmanaged memory
        /// that the caller owns, and the array forms let the marshaller pass a pointer to a managed
        /// array. ReadFieldAttempt treats a non-negative return as success and compares a negative
        /// one against SG3Error codes.
        /// </summary>
        [DllImport("libsg3v2air")]
        public static extern int readField(uint fieldID, IntPtr data, uint dataLen);

        [DllImport("libsg3v2air")]
        public static extern int readField(uint fieldID, IntPtr data, uint dataLen, uint timeoutMs);

        [DllImport("libsg3v2air")]
        public static extern int readField(uint fieldID, [MarshalAs(UnmanagedType.LPArray)] byte[] data, uint dataLen, uint timeoutMs);

        [DllImport("libsg3v2air")]
        public static extern int readField(uint fieldID, [MarshalAs(UnmanagedType.LPArray)] ushort[] data, uint dataLen, uint timeoutMs);

        [DllImport("libsg3v2air")]
        public static extern int readField(uint fieldID, [MarshalAs(UnmanagedType.LPArray)] short[] data, uint dataLen, uint timeoutMs);

        [DllImport("libsg3v2air")]
        public static extern int readFieldSWord(uint fieldID, IntPtr pValue, uint timeoutMs);

        [DllImport("libsg3v2air")]
        public static extern int readFieldByte(uint fieldID, out byte value, uint timeoutMs);

        [DllImport("libsg3v2air")]
        public static extern int readFieldSByte(uint fieldID, out sbyte value, uint timeoutMs);

        [DllImport("libsg3v2air")]
        public static extern int readFieldWord(uint fieldID, out ushort value, uint timeoutMs);

        [DllImport("libsg3v2air")]
        public static extern int readFieldSWord(uint fieldID, out short value, uint timeoutMs);

        [DllImport("libsg3v2air")]
        public static extern int readFieldDWord(uint fieldID, out uint value, uint timeoutMs);

        [DllImport("libsg3v2air")]
        public static extern int readFieldSDWord(uint fieldID, out int value, uint timeoutMs);

        #endregion

        #region Boot Loader and Firmware Update

        [DllImport("libsg3v2air")]
        public static extern SG3Error executeBootloader();

        [DllImport("libsg3v2air")]
        public static extern int getFWMode();

        [DllImport("libsg3v2air")]
        public static extern SG3Error resetCP();

        [DllImport("libsg3v2air")]
        public static extern int setProcessingState(byte newState);

        /// <summary>
        /// Progress callback for updateUsingSaxFile, passed in as a function pointer, with the same
        /// lifetime rule as the other delegates.
        /// </summary>
        public delegate void UpdateProgressCallback(float progress);

        /// <summary>
        /// The native side receives only a pointer to fileContents, so fileSize is its sole source
        /// for the length and should equal fileContents.Length.
        /// </summary>
        [DllImport("libsg3v2air", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int updateUsingSaxFile([MarshalAs(UnmanagedType.LPArray)] byte[] fileContents,
                                                    uint fileSize,
                                                    IntPtr progressCallback);

        /// <summary>
        /// The callback reads dataLength bytes from pDataStr itself, for example with Marshal.Copy,
        /// because only a raw pointer arrives.
        /// </summary>
        public delegate void ExportProgressCallback(float progress,
                                                    int errStatus,
                                                    IntPtr pDataStr,
                                                    int dataLength);

        [DllImport("libsg3v2air", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int exportLegacyModelFile(IntPtr cpStruct,
                                                       IntPtr trimClicks,
                                                       string pModelName,
                                                       string pTmpDir,
                                                       IntPtr progressCallback);


        /// <summary>
        /// Carries three separate native blocks, each paired with its own length: error info,
        /// channel processor data and trim data.
        /// </summary>
        public delegate void ImportProgressCallback(float progress,
                                                    int errStatus,
                                                    IntPtr pErrInfo,
                                                    int errInfoLength,
                                                    IntPtr pCPData,
                                                    int cpDataLength,
                                                    IntPtr pTrimData,
                                                    int cpTrimLength);

        /// <summary>
        /// Every buffer is an unmanaged pointer with an explicit length, so the caller allocates,
        /// fills and frees each one around the call.
        /// </summary>
        [DllImport("libsg3v2air", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int importLegacyModelFile(IntPtr pSollazaFileContents,
                                                       int fileLength,
                                                       string pTmpDir,
                                                       IntPtr cpStruct,
                                                       int cpStructLength,
                                                       IntPtr trimData,
                                                       int trimDataLength,
                                                       IntPtr xplusEnabled);

        [DllImport("libsg3v2air")]
        public static extern int checkForBootloader();

        public delegate void FwdPgmCallback(IntPtr payload);

        /// <summary>
        /// Takes a function pointer, for example one made from a FwdPgmCallback delegate that is
        /// kept alive by the caller.
        /// </summary>
        [DllImport("libsg3v2air", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern SG3Error setForwardProgrammingCallback(IntPtr telemetryCallback);

        [DllImport("libsg3v2air")]
        public static extern SG3Error getSG3AirLibraryVersion(out byte major, out byte minor, out byte build);

        #endregion

        #region Wrapper Functions

        /// <summary>
        /// Applied by the write wrappers when they receive 0. ReadField passes its timeout to
        /// readField unchanged, so a 0 there reaches the native call as 0.
        /// </summary>
        public static readonly uint DEFAULT_TIMEOUT = 250;
        /// <summary>
        /// Maximum number of retries after a read timeout; the first try is not counted.
        /// </summary>
        private static readonly int MAX_ATTEMPTS = 5;
        /// <summary>
        /// Shared by every caller. It counts reads that failed with an error other than a timeout
        /// since the last successful read, and timeouts leave it unchanged.
        /// </summary>
        private static int _readErrorCount = 0;
        /// <summary>
        /// Because the check is greater-than, refreshLibSG3 first runs on the sixth consecutive
        /// unknown error. It runs again on each further one until a read succeeds and resets the
        /// count.
        /// </summary>
        private const int READ_ERROR_MAX = 5;

        /// <summary>
        /// Read a struct with the data found at the passed in id.
        /// If the data cannot be returned into the desired struct, returns
        /// a newly instantiated object of the passed in type.
        /// </summary>
        /// <typeparam name="T">Return type, should be struct.</typeparam>
        /// <param name="fieldId">Field identifier unique to field message type.</param>
        /// <param name="timeout">Optional parameter to control read timeout.</param>
        /// <returns>A populated struct if read is successful. Otherwise, a newly instantiated object of the struct type.</returns>
        public static T ReadField<T>(uint fieldId, uint timeout = 0)
        {
            // The cast unboxes or converts the result of ReadField, so on failure the caller gets
            // a new T rather than an exception.
            return (T)ReadField(fieldId, typeof(T), timeout);
        }

        public static object ReadField(uint fieldId, Type type, uint timeout = 0)
        {
            // Marshal.SizeOf gives the unmanaged layout size, which is also the length passed to
            // the native read. Ownership of the block passes to ReadFieldAttempt, which frees it
            // before it returns a value.
            int size = Marshal.SizeOf(type);
            IntPtr dataPtr = Marshal.AllocHGlobal(size);

            return ReadFieldAttempt(fieldId, dataPtr, type, size, timeout);
        }

        private static object ReadFieldAttempt(uint fieldId, IntPtr dataPtr, Type type, int size, uint timeout, int attempt = 0)
        {
            // The same buffer is reused across retries, so each try overwrites whatever an earlier
            // timed-out call wrote.
            int result = readField(fieldId, dataPtr, (uint)size, timeout);

            if (result == (int)SG3Error.READ_TIMEOUT_EXCEEDED)
            {
                // A read that keeps timing out is tried six times in total. Attempts 0 to 4 sleep
                // 50, 100, 150, 200 and 250 ms, which adds up to 750 ms, and attempt 5 gives up.
                if (attempt < MAX_ATTEMPTS)
                {
                    // Brief backoff before retry
                    Thread.Sleep(50 * (attempt + 1));
                    return ReadFieldAttempt(fieldId, dataPtr, type, size, timeout, attempt + 1);
                }
                Marshal.FreeHGlobal(dataPtr);
                Console.WriteLine("Read Timed Out. Returning default of type");
                return Activator.CreateInstance(type);
            }
            else if (result >= 0)
            {
                // Any non-negative result counts as success. The struct is copied out of unmanaged
                // memory before the block is freed, because the pointer is invalid afterwards.
                object retStruct = Marshal.PtrToStructure(dataPtr, type);
                Marshal.FreeHGlobal(dataPtr);

                // A success clears the streak of unknown errors, so only consecutive failures lead
                // to a refresh.
                _readErrorCount = 0;
                return retStruct;
            }

            // Reached for any negative code other than READ_TIMEOUT_EXCEEDED, and these codes are
            // not retried.
            Marshal.FreeHGlobal(dataPtr);
            Console.WriteLine("Unknown Error. Returning default of type");

            _readErrorCount++;

            if (_readErrorCount > READ_ERROR_MAX)
            {
                Console.WriteLine("Excessive Unknown Errors. Resetting LibSG3");

                // Runs synchronously on the reading thread, so this read returns only after the
                // refresh has finished.
                refreshLibSG3();
            }

            // For a struct type this is the zero-filled default; a class type needs a public
            // parameterless constructor here.
            return Activator.CreateInstance(type);
        }

        /// <summary>
        /// Write field value to CP to make the model changes.
        /// The standard call to libsg3 writeFieldMulti has been wrapped
        /// in a convienience method that copies struct into unmanaged heap,
        /// retries once on a timeout, and frees the memory afterwards.
        /// </summary>
        /// <typeparam name="T">Value type, should be struct.</typeparam>
        /// <param name="fieldId">Field identifier unique to field message type.</param>
        /// <param name="value">Populated value struct.</param>
        /// <param name="timeout">Optional parameter to control write timeout.
        /// Passing 0 uses DEFAULT_TIMEOUT.</param>
        public static void WriteField<T>(uint fieldId, T value, uint timeout = 0)
        {
            // Zero means DEFAULT_TIMEOUT, so this wrapper cannot pass an explicit zero timeout to
            // the native call.
            if (timeout == 0) timeout = DEFAULT_TIMEOUT;

            try
            {
                // SizeOf on the boxed value gives its unmanaged size. StructureToPtr is called
                // with fDeleteOld false because the block is freshly allocated and holds nothing
                // to release.
                int size = Marshal.SizeOf(value);
                IntPtr valuePtr = Marshal.AllocHGlobal(size);
                Marshal.StructureToPtr(value, valuePtr, false);

                var rv = writeFieldMulti(fieldId, valuePtr, (uint)size, timeout);

                // Only SIO_TIMEOUT gets a single retry. A failed retry is logged and thrown.
                if (rv == SG3Error.SIO_TIMEOUT)
                {
                    rv = writeFieldMulti(fieldId, valuePtr, (uint)size, timeout);
                    // The message is written after the retry, so it shows the retry's result and
                    // the number of writes completed before this one.
                    Console.WriteLine(
                        $"!!Retrying WriteField (0x{fieldId:X8}) ({writeCount}) ({rv})");
                    // Only a negative result from the retry ends in the exception. The buffer is
                    // freed first because the throw skips the free further down.
                    if (rv < 0)
                    {
                        Marshal.FreeHGlobal(valuePtr);
                        throw new InvalidOperationException($"WriteField failed ({rv})");
                    }
                }

                // Shared with WriteFieldBytes and WriteFieldWords, and read only in their retry
                // messages.
                writeCount++;

                Marshal.FreeHGlobal(valuePtr);
            }
            catch (Exception nullref)
            {
                // A bare throw rethrows the exception with its original stack trace after logging
                // it.
                Console.WriteLine(nullref);
                throw;
            }
        }

        /// <summary>
        /// Variant with no response: the native result is stored in rv but not inspected, and
        /// writeCount is not updated.
        /// </summary>
        public static void WriteFieldNoResponse<T>(uint fieldId, T value)
        {

            try
            {
                int size = Marshal.SizeOf(value);
                IntPtr valuePtr = Marshal.AllocHGlobal(size);
                Marshal.StructureToPtr(value, valuePtr, false);

                // Size is cast to byte to match the native length parameter, so the struct must
                // stay within 255 bytes.
                var rv = writeFieldMultiNoResponse(fieldId, valuePtr, (byte)size);

                Marshal.FreeHGlobal(valuePtr);
            }
            catch (Exception nullref)
            {
                Console.WriteLine(nullref);
                throw;
            }
        }

        /// <summary>
        /// Same retry and cleanup flow as WriteField, but the array bytes are copied as they are. A
        /// null array raises NullReferenceException at value.Length, which the catch logs and
        /// rethrows.
        /// </summary>
        public static void WriteFieldBytes(uint fieldId, byte[] value, uint timeout = 0)
        {
            if (timeout == 0) timeout = DEFAULT_TIMEOUT;

            try
            {
                int size = value.Length;
                IntPtr valuePtr = Marshal.AllocHGlobal(size);
                Marshal.Copy(value, 0, valuePtr, size);

                var rv = writeFieldMulti(fieldId, valuePtr, (uint)size, timeout);

                if (rv == SG3Error.SIO_TIMEOUT)
                {
                    rv = writeFieldMulti(fieldId, valuePtr, (uint)size, timeout);
                    Console.WriteLine(
                        $"!!Retrying WriteFieldBytes ({writeCount})");
                    if (rv < 0)
                    {
                        Marshal.FreeHGlobal(valuePtr);
                        throw new InvalidOperationException($"WriteFieldBytes failed ({rv})");
                    }
                }

                writeCount++;

                Marshal.FreeHGlobal(valuePtr);
            }
            catch (Exception nullref)
            {
                Console.WriteLine(nullref);
                throw;
            }
        }

        public static void WriteFieldBytesNoResponse(uint fieldId, byte[] value)
        {
            try
            {
                int size = value.Length;
                IntPtr valuePtr = Marshal.AllocHGlobal(size);
                Marshal.Copy(value, 0, valuePtr, size);

                // The array length is also narrowed to a byte here, which limits arrays to 255
                // elements.
                var rv = writeFieldMultiNoResponse(fieldId, valuePtr, (byte)size);

                Marshal.FreeHGlobal(valuePtr);
            }
            catch (Exception nullref)
            {
                Console.WriteLine(nullref);
                throw;
            }
        }

        public static void WriteFieldWords(uint fieldId, short[] value, uint timeout = 0)
        {
            if (timeout == 0) timeout = DEFAULT_TIMEOUT;

            try
            {
                // The length is in bytes, two per short, while Marshal.Copy takes an element
                // count. For example, three shorts give size 6 and a copy count of 3.
                int size = value.Length * 2;
                IntPtr valuePtr = Marshal.AllocHGlobal(size);
                Marshal.Copy(value, 0, valuePtr, value.Length);

                var rv = writeFieldMulti(fieldId, valuePtr, (uint)size, timeout);

                if (rv == SG3Error.SIO_TIMEOUT)
                {
                    rv = writeFieldMulti(fieldId, valuePtr, (uint)size, timeout);
                    Console.WriteLine(
                        $"!!Retrying WriteFieldWords ({writeCount})");
                    if (rv < 0)
                    {
                        Marshal.FreeHGlobal(valuePtr);
                        throw new InvalidOperationException($"WriteFieldWords failed ({rv})");
                    }
                }

                writeCount++;

                Marshal.FreeHGlobal(valuePtr);
            }
            catch (Exception nullref)
            {
                Console.WriteLine(nullref);
                throw;
            }
        }

        /// <summary>
        /// Each argument is narrowed to a byte. Convert.ToInt64 reads the numeric value of the
        /// boxed subGroup, which lets an enum member be passed. In the default unchecked context
        /// only the low 8 bits survive, so a group of 300 becomes 44.
        /// </summary>
        public static uint GetFieldId(int group, int index, ValueType subGroup, int subId = 0)
        {
            return makeFieldId((byte) group, (byte) index, (byte) Convert.ToInt64(subGroup), (byte) subId);
        }

        #endregion

        /// <summary>
        /// Static counter used by the retrying write wrappers above. It starts at zero for each
        /// process and is incremented only after a write returns without throwing.
        /// </summary>
        static int writeCount = 0;
    }
}
