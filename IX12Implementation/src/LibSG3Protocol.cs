/*
 * Wraps the native libsg3air library for managed callers. It declares P/Invoke entry points for
 * setup and teardown, version queries, binding, RF control, firmware and bootloader handling, and
 * legacy model import and export. Callers build a packed field id with GetFieldId and pass it to
 * the generic read and write helpers. Those helpers marshal values into unmanaged buffers and
 * back, retry once or with back-off when a timeout code comes back, and log failures. A single
 * static writeCount is shared by the retrying write helpers and only appears in their retry log
 * lines.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using IXInterface.Constants;
using Shared;

namespace IX12Implementation
{
    public static class LibSg3Protocol
    {
        /// <summary>
        /// Only the write helpers turn a timeout of 0 into this value. ReadField passes 0 through
        /// to the native read unchanged.
        /// </summary>
        public static readonly uint DEFAULT_TIMEOUT = 500;
        /// <summary>
        /// Caps the recursion in ReadFieldAttempt: one first read plus up to five retries, so at
        /// most six native reads per ReadField call.
        /// </summary>
        private static readonly int MAX_ATTEMPTS = 5;

        /// <summary>
        /// Every delegate type here reaches native code as a raw IntPtr, normally from
        /// Marshal.GetFunctionPointerForDelegate. The pointer does not keep the delegate alive, so
        /// the delegate must stay referenced for as long as native code may call it.
        /// </summary>
        public delegate void EventCallback(byte id, IntPtr payload);

        /// <summary>
        /// Pointer arguments arrive as raw IntPtr values, so a handler has to copy any data it
        /// needs out with Marshal before returning.
        /// </summary>
        public delegate void ExportProgressCallback(float progress, int errStatus, IntPtr pDataStr, int dataLength);

        public delegate void FwdPgmCallback(IntPtr payload);

        /// <summary>
        /// Carries three pointer arguments, each followed by an int, in addition to the progress
        /// value and error status.
        /// </summary>
        public delegate void ImportProgressCallback(float progress,        int errStatus,
                                                    IntPtr pErrInfo,       int errInfoLength,
                                                    IntPtr pCPData,        int cpDataLength,
                                                    IntPtr pTrimData,      int cpTrimLength);

        public delegate void TelemetryCallback(byte id, IntPtr payload);

        public delegate void UpdateProgressCallback(float progress);


        /// <summary>
        /// CharSet.Auto picks the string encoding by platform, so portName reaches native code as
        /// UTF-16 on Windows and in the platform's narrow encoding elsewhere. Both callbacks are
        /// plain function pointers and follow the lifetime rule above.
        /// </summary>
        [DllImport("libsg3air",
         EntryPoint = "initLibSG3", CharSet=CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern SG3Error initLibSG3(string portName, int baudrate, IntPtr callback, IntPtr telemetryCallback);


        /// <summary>
        /// Imports with no CallingConvention use the platform default, which is StdCall on 32-bit
        /// Windows. The imports that name Cdecl use Cdecl.
        /// </summary>
        [DllImport("libsg3air", 
            EntryPoint = "termLibSG3")]
        public static extern void termLibSG3();

        /// <summary>
        /// All three out bytes are written by native code. The managed caller only sees them
        /// through the out parameters.
        /// </summary>
        [DllImport("libsg3air",
         EntryPoint = "getSG3LibraryVersion")]
        public static extern SG3Error getSG3LibraryVersion(out byte major,
                                                            out byte minor,
                                                            out byte build);

        /// <summary>
        /// A bool out parameter is marshalled as a 4-byte Win32 BOOL by default, and any non-zero
        /// value reads as true.
        /// </summary>
        [DllImport("libsg3air",
         EntryPoint = "getSG3ProtocolVersion")]
        public static extern SG3Error getSG3ProtocolVersion(out byte version,
                                                         out bool local);

        [DllImport("libsg3air",
        EntryPoint = "startBind")]
        public static extern SG3Error startBind();
        
        /// <summary>
        /// The bool argument is passed as a 4-byte BOOL: 1 for true, 0 for false.
        /// </summary>
        [DllImport("libsg3air",
         EntryPoint = "enableRFCommunications")]
        public static extern SG3Error enableRFCommunications(bool enabled);


        [DllImport("libsg3air",
         EntryPoint = "saveModelToFlash")]
        public static extern SG3Error saveModelToFlash();

        /// <summary>
        /// Packs the four byte parts into one uint natively. GetFieldId is the managed wrapper that
        /// narrows its inputs before calling this.
        /// </summary>
        [DllImport("libsg3air",
        EntryPoint = "makeFieldId")]
        public static extern uint makeFieldId(byte id, byte idIndex, byte subId, byte subIdIndex);
               
        /// <summary>
        /// dataLen is a byte, so one call carries at most 255 bytes. The buffer only has to stay
        /// valid until the call returns.
        /// </summary>
        [DllImport("libsg3air",
         EntryPoint = "writeFieldMulti")]
        public static extern SG3Error writeFieldMulti(uint fieldID, IntPtr data, byte dataLen, uint timeoutMs);

        [DllImport("libsg3air",
            EntryPoint = "writeFieldByte")]
        public static extern SG3Error writeFieldByte(uint fieldID, byte inData, uint timeoutMs);


        /// <summary>
        /// This variant still takes a timeout, unlike writeFieldMultiNoResponse.
        /// </summary>
        [DllImport("libsg3air",
            EntryPoint = "writeFieldByteNoResponse")]
        public static extern SG3Error writeFieldByteNoResponse(uint fieldID, byte inData, uint timeoutMs);

        [DllImport("libsg3air",
            EntryPoint = "writeFieldMultiNoResponse")]
        public static extern SG3Error writeFieldMultiNoResponse(uint fieldID, IntPtr pData, byte dataLen);

        [DllImport("libsg3air",
            EntryPoint = "writeFieldSByte")]
        public static extern SG3Error writeFieldSByte(uint fieldID, sbyte inData, uint timeoutMs);

        [DllImport("libsg3air",
            EntryPoint = "writeFieldWord")]
        public static extern SG3Error writeFieldWord(uint fieldID, ushort inData, uint timeoutMs);

        [DllImport("libsg3air",
            EntryPoint = "writeFieldSWord")]
        public static extern SG3Error writeFieldSWord(uint fieldID, short inData, uint timeoutMs);

        [DllImport("libsg3air",
            EntryPoint = "writeFieldDWord")]
        public static extern SG3Error writeFieldDWord(uint fieldID, uint inData, uint timeoutMs);

        [DllImport("libsg3air",
            EntryPoint = "writeFieldSDWord")]
        public static extern SG3Error writeFieldSDWord(uint fieldID, int inData, uint timeoutMs);

        /// <summary>
        /// Five overloads bind to the same readField export and differ only in how the buffer is
        /// marshalled. They return a plain int, which ReadFieldAttempt compares against SG3Error
        /// values by casting.
        /// </summary>
        [DllImport("libsg3air",
        EntryPoint = "readField")]
        public static extern int readField(uint fieldID, IntPtr data, uint dataLen);

        [DllImport("libsg3air",
         EntryPoint = "readField")]
        public static extern int readField(uint fieldID, IntPtr data, uint dataLen, uint timeoutMs);

        /// <summary>
        /// With LPArray, the marshaller passes the array's memory for the duration of the call. The
        /// array must already be large enough for what native code writes.
        /// </summary>
        [DllImport("libsg3air",
        EntryPoint = "readField")]
        public static extern int readField(uint fieldID, [MarshalAs(UnmanagedType.LPArray)] byte[] data, uint dataLen, uint timeoutMs);

        [DllImport("libsg3air",
        EntryPoint = "readField")]
        public static extern int readField(uint fieldID, [MarshalAs(UnmanagedType.LPArray)]  ushort[] data, uint dataLen, uint timeoutMs);

        [DllImport("libsg3air",
         EntryPoint = "readField")]
        public static extern int readField(uint fieldID, [MarshalAs(UnmanagedType.LPArray)] short[] data, uint dataLen, uint timeoutMs);

        /// <summary>
        /// Shares the readFieldSWord export with the out short overload. Here the caller owns and
        /// frees the target memory.
        /// </summary>
        [DllImport("libsg3air",
            EntryPoint = "readFieldSWord")]
        public static extern int readFieldSWord(uint fieldID, IntPtr pValue, uint timeoutMs);

        /// <summary>
        /// The out parameter is filled by native code. Check the int return before trusting the
        /// value.
        /// </summary>
        [DllImport("libsg3air",
            EntryPoint = "readFieldByte")]
        public static extern int readFieldByte(uint fieldID, out byte value, uint timeoutMs);

        [DllImport("libsg3air",
            EntryPoint = "readFieldSByte")]
        public static extern int readFieldSByte(uint fieldID, out sbyte value, uint timeoutMs);

        [DllImport("libsg3air",
            EntryPoint = "readFieldWord")]
        public static extern int readFieldWord(uint fieldID, out ushort value, uint timeoutMs);

        [DllImport("libsg3air",
            EntryPoint = "readFieldSWord")]
        public static extern int readFieldSWord(uint fieldID, out short value, uint timeoutMs);

        [DllImport("libsg3air",
            EntryPoint = "readFieldDWord")]
        public static extern int readFieldDWord(uint fieldID, out uint value, uint timeoutMs);

        [DllImport("libsg3air",
            EntryPoint = "readFieldSDWord")]
        public static extern int readFieldSDWord(uint fieldID, out int value, uint timeoutMs);
        
        [DllImport("libsg3air",
            EntryPoint = "executeBootloader")]
        public static extern SG3Error executeBootloader();
        
        /// <summary>
        /// Returns a raw int, not an SG3Error.
        /// </summary>
        [DllImport("libsg3air",
            EntryPoint = "getFWMode")]
        public static extern int getFWMode();
                
        [DllImport("libsg3air",
            EntryPoint = "resetCP")]
        public static extern SG3Error resetCP();

        /// <summary>
        /// newState is passed as a single byte.
        /// </summary>
        [DllImport("libsg3air",
           EntryPoint = "setProcessingState")]
        public static extern int setProcessingState(byte newState);

        /// <summary>
        /// The byte array is marshalled only for this call. The progress callback pointer must stay
        /// valid for as long as native code reports progress.
        /// </summary>
        [DllImport("libsg3air",
            EntryPoint = "updateUsingSaxFile", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int updateUsingSaxFile([MarshalAs(UnmanagedType.LPArray)] byte[] fileContents,
                                                                                uint   fileSize,
                                                                                IntPtr progressCallback);

        /// <summary>
        /// Both strings follow CharSet.Auto like initLibSG3. The two data pointers and the callback
        /// are passed through untouched.
        /// </summary>
        [DllImport("libsg3air",
            EntryPoint = "exportLegacyModelFile", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int exportLegacyModelFile(IntPtr        cpStruct, 
                                                       IntPtr        trimClicks,
                                                       string pModelName,
                                                       string pTmpDir,
                                                       IntPtr        progressCallback);


        /// <summary>
        /// Each IntPtr buffer is paired with the int that follows it. The caller allocates all
        /// three buffers and keeps them alive during the call.
        /// </summary>
        [DllImport("libsg3air",
            EntryPoint = "importLegacyModelFile", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int importLegacyModelFile(IntPtr pSollazaFileContents,
                                                       int    fileLength,
                                                       string pTmpDir,
                                                       IntPtr cpStruct,
                                                       int cpStructLength,
                                                       IntPtr trimData,
                                                       int trimDataLength);

        [DllImport("libsg3air",
            EntryPoint = "checkForBootloader")]
        public static extern int checkForBootloader();

         /// <summary>
         /// Registers a single function pointer natively. The delegate behind it must stay
         /// referenced while registered.
         /// </summary>
         [DllImport("libsg3air",
           EntryPoint = "setForwardProgrammingCallback", CharSet=CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern SG3Error setForwardProgrammingCallback(IntPtr telemetryCallback);

        [DllImport("libsg3air",
       EntryPoint = "getSG3AirLibraryVersion")]
        public static extern SG3Error getSG3AirLibraryVersion(out byte major,
                                                               out byte minor,
                                                               out byte build);


        /// <summary>
        /// typeof(T) is passed as the marshal type, so the boxed result always unboxes to T. For
        /// example, ReadField&lt;ushort&gt;(id) allocates 2 bytes and returns a ushort, or 0 on
        /// failure.
        /// </summary>
        public static T ReadField<T>(uint fieldId, uint timeout = 0)
        {
            
            var result = ReadField(fieldId, typeof(T), timeout);
            
            return (T)result;
        }

        

        

        /// <summary>
        /// Allocates unmanaged memory the size of the marshalled type and hands ownership to
        /// ReadFieldAttempt, which frees it on every return path.
        /// </summary>
        public static object ReadField(uint fieldId, Type type, uint timeout = 0)
        {
            // Marshal.SizeOf throws for types without a marshalable layout. That happens before
            // any allocation, so nothing is allocated in that case. For int the size is 4.
            var size = Marshal.SizeOf(type);
            
            var dataPtr = Marshal.AllocHGlobal(size);

            return ReadFieldAttempt(fieldId, dataPtr, type, size, timeout);
        }       
        
        
        private static int writeCount = 0;
        /// <summary>
        /// Retries only on return code -6, up to MAX_ATTEMPTS extra times, reusing the same buffer.
        /// Any other negative code, or running out of attempts, returns a default instance of the
        /// type instead of throwing, so callers cannot tell a failed read from a zero value.
        /// </summary>
        private static object ReadFieldAttempt(uint fieldId, IntPtr dataPtr, Type type, int size, uint timeout, int attempt = 0)
        {
            // Every attempt reuses dataPtr and size. Only the outcome decides whether the buffer
            // is freed here or handed to the next attempt.
            var ret = readField(fieldId, dataPtr, (uint) size, timeout);

            if (ret == (int)SG3Error.READ_TIMEOUT_EXCEEDED)
            {
                if (attempt < MAX_ATTEMPTS)
                {
                    // Linear back-off: with MAX_ATTEMPTS of 5 the waits are 50, 100, 150, 200 and
                    // 250 ms, about 750 ms of sleep before giving up, on top of each read's own
                    // timeout.
                    Thread.Sleep(50 * (attempt + 1));
                    // The pre-increment passes the next attempt number down. The buffer stays
                    // allocated until the final attempt frees it.
                    return ReadFieldAttempt(fieldId, dataPtr, type, size, timeout, ++attempt);
                }
                else
                {
                    Marshal.FreeHGlobal(dataPtr);
                    SollazaLogger.WriteLine("Read Timed Out. Returning default of type");
                    // Activator.CreateInstance gives zero-filled values for value types but throws
                    // for a type with no parameterless constructor.
                    return Activator.CreateInstance(type);
                }
            }

            // Zero or positive counts as success; the value is built from the buffer whatever its
            // number of bytes.
            if (ret >= 0)
            {
                // PtrToStructure builds a boxed managed copy, so the buffer can be freed right
                // after without affecting the returned value.
                var result = Marshal.PtrToStructure(dataPtr, type);

                Marshal.FreeHGlobal(dataPtr);
                
                return result;
            }

            Marshal.FreeHGlobal(dataPtr);
            SollazaLogger.WriteLine("Unknown Error. Returning default of type");
            return Activator.CreateInstance(type);
        }



        /// <summary>
        /// A timeout of 0 means DEFAULT_TIMEOUT (500 ms). The value is marshalled to unmanaged
        /// memory and sent as one multi-byte write.
        /// </summary>
        public static void WriteField<T>(uint fieldId, T value, uint timeout = 0)
        {
            if (timeout == 0)
                timeout = LibSg3Protocol.DEFAULT_TIMEOUT;

            try
            {
                // SizeOf works on the boxed value, so it uses marshalled sizes. For example, a
                // ushort gives 2 bytes but a bool gives 4, because bool marshals as a 4-byte BOOL.
                var length = Marshal.SizeOf(value);

                var dataPtr = Marshal.AllocHGlobal(length);
                
                // fDeleteOld is false because the buffer was just allocated and holds nothing to
                // release.
                Marshal.StructureToPtr(value, dataPtr, false);

                // The length is cast to byte, so a value over 255 bytes wraps; for example 260
                // bytes would be sent as 4.
                var result = writeFieldMulti(fieldId, dataPtr, (byte) length, timeout);

                
                // A -6 result gets exactly one more try with the same buffer; a failed retry is
                // logged and thrown.
                if (result == SG3Error.SIO_TIMEOUT)
                {
                    result = writeFieldMulti(fieldId, dataPtr, (byte)length, timeout);
                    // The log shows writeCount before it is incremented, that is, the number of
                    // earlier writes that reached the counter.
                    SollazaLogger.WriteLine($"!!Retrying WriteField ({writeCount}) ({result})");
                    // Only the retry result is checked here. A negative first result other than
                    // SIO_TIMEOUT falls through and still increments writeCount.
                    if ((int)result < 0)
                    {
                        Marshal.FreeHGlobal(dataPtr);
                        throw new InvalidOperationException($"WriteField failed ({result})");
                    }
                }
                // writeCount is shared by WriteField, WriteFieldBytes and WriteFieldWords. The
                // NoResponse helpers never touch it.
                writeCount++;

                Marshal.FreeHGlobal(dataPtr);
            }
            catch (Exception e)
            {
                SollazaLogger.WriteLine(e);
                // On an exception the unmanaged buffer is not freed before the rethrow.
                throw;
            }
        }

        

         /// <summary>
         /// Same marshalling as WriteField but with no reply expected, so there is no timeout and
         /// no retry, and the native return code is discarded.
         /// </summary>
         public static void WriteFieldNoResponse<T>(uint fieldId, T value)
         {
            try
            {
                var length = Marshal.SizeOf(value);

                var dataPtr = Marshal.AllocHGlobal(length);

                Marshal.StructureToPtr(value, dataPtr, false);

                // Takes no timeout, and its return value is ignored, so a failed send does not
                // raise anything here.
                writeFieldMultiNoResponse(fieldId, dataPtr, (byte)length);

                Marshal.FreeHGlobal(dataPtr);
            }
            catch (Exception e)
            {
                SollazaLogger.WriteLine(e);
                throw;
            }
         }


         /// <summary>
         /// Copies the array byte for byte. A null array throws from value.Length, which is logged
         /// and rethrown. The byte cast limits the payload to 255 bytes.
         /// </summary>
         public static void WriteFieldBytes(uint fieldId, byte[] value, uint timeout = 0)
         {
             if (timeout == 0)
                 timeout = LibSg3Protocol.DEFAULT_TIMEOUT;

            try
            {
                // value.Length counts bytes directly here, since each element is one byte.
                var length = value.Length;

                var dataPtr = Marshal.AllocHGlobal(length);

                Marshal.Copy(value, 0, dataPtr, length);

                // The length byte wraps above 255, the same as in WriteField.
                var result = writeFieldMulti(fieldId, dataPtr, (byte)length, timeout);

                if (result == SG3Error.SIO_TIMEOUT)
                {
                    SollazaLogger.WriteLine($"!!Retrying WriteFieldBytes ({writeCount})");
                    // The retry result is not checked.
                    writeFieldMulti(fieldId, dataPtr, (byte)length, timeout);
                }
                writeCount++;

                Marshal.FreeHGlobal(dataPtr);
            }
            catch (Exception e)
            {
                SollazaLogger.WriteLine(e);
                throw;
            }
         }

        /// <summary>
        /// Sends a byte array without waiting for a reply. It has no timeout and no retry, and it
        /// ignores the native result; only exceptions from marshalling are logged and rethrown.
        /// </summary>
        public static void WriteFieldBytesNoResponse(uint fieldId, byte[] value)
        {
            try
            {
                var length = value.Length;

                var dataPtr = Marshal.AllocHGlobal(length);

                // Copies the whole array into the fresh unmanaged buffer before the send.
                Marshal.Copy(value, 0, dataPtr, length);

                writeFieldMultiNoResponse(fieldId, dataPtr, (byte)length);

                Marshal.FreeHGlobal(dataPtr);
            }
            catch (Exception e)
            {
                SollazaLogger.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Each short takes two bytes, so the byte count is twice the element count, while
        /// Marshal.Copy takes the element count. For example 3 shorts give 6 bytes. More than 127
        /// shorts wraps the byte length.
        /// </summary>
        public static void WriteFieldWords(uint fieldId, short[] value, uint timeout = 0)
        {
            if (timeout == 0)
                timeout = LibSg3Protocol.DEFAULT_TIMEOUT;
            try
            {
                var length = value.Length * 2;

                var dataPtr = Marshal.AllocHGlobal(length);

                // This Marshal.Copy overload counts elements, not bytes, so it gets value.Length
                // while the native call gets the doubled byte length.
                Marshal.Copy(value, 0, dataPtr, value.Length);

                var result = writeFieldMulti(fieldId, dataPtr, (byte)length, timeout);

                // Same single-retry rule as WriteField: a failed retry frees the buffer and
                // throws.
                if (result == SG3Error.SIO_TIMEOUT)
                {
                    result = writeFieldMulti(fieldId, dataPtr, (byte)length, timeout);
                    SollazaLogger.WriteLine($"!!Retrying WriteFieldWords ({writeCount})");
                    if ((int)result < 0)
                    {
                        Marshal.FreeHGlobal(dataPtr);
                        throw new InvalidOperationException($"WriteFieldWords failed ({result})");
                    }
                }
                writeCount++;

                Marshal.FreeHGlobal(dataPtr);
            }
            catch (Exception e)
            {
                SollazaLogger.WriteLine(e);
                throw;
            }
        }
        
        /// <summary>
        /// Every part is cast to byte, so values outside 0 to 255 keep only their low 8 bits; for
        /// example group 300 becomes 44. subGroup may be any enum or numeric value.
        /// </summary>
        public static uint GetFieldId(int group, int index, ValueType subGroup, int subId = 0)
        {
            var gid = (byte)group;
            var idx = (byte) index;
            // Convert.ToInt64 accepts any IConvertible value, including an enum, where it uses the
            // underlying number. Non-integer values are rounded, so 2.5 becomes 2, and a value
            // outside the long range throws OverflowException.
            var subGroupId = (byte) Convert.ToInt64(subGroup);
            var subId1 = (byte) subId;

            // The four narrowed bytes are packed natively, so the layout of the returned uint is
            // decided by makeFieldId.
            return makeFieldId(gid, idx, subGroupId, subId1);
        }
    }
}
