using System;
using System.IO;
using System.Text;

using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Android.Util;
using Java.IO;
using Java.Lang;
using Java.Util;

using Message = Android.OS.Message;
using System.Runtime.CompilerServices;
using IXInterface;
using Shared;

namespace AirWare.UI.Util.Bluetooth
{
    /// <summary>
    /// Runs one RFCOMM server connection at a time. The state is NONE, then LISTEN while an accept
    /// thread waits, then CONNECTED once the socket is handed to the connected thread. The thread
    /// constructors set _state directly, and they run inside the synchronized Start and Connected.
    /// </summary>
    public class BluetoothTelemManager
    {
        private const string TAG = "BluetoothService";

        private BluetoothAdapter _btAdapter;
        private Handler _uiHandler;
        private AcceptThread _secureAcceptThread;
        private ConnectedThread _connectedThread;

        private int _state;
        private int _newState;

        public const int STATE_NONE = 0;       // we're doing nothing
        public const int STATE_LISTEN = 1;     // now listening for incoming connections
        public const int STATE_CONNECTED = 3;  // now connected to a remote device

        public const int MESSAGE_NOT_FOR_UI = -1;
        public const int MESSAGE_STATE_CHANGE = 1;
        public const int MESSAGE_READ = 2;
        public const int MESSAGE_WRITE = 3;
        public const int MESSAGE_DEVICE_NAME = 4;
        public const int MESSAGE_TOAST = 5;

        public const string DEVICE_NAME = "device_name";
        public const string TOAST = "toast";

        const string NAME_SECURE = "BluetoothTelemManager";


        /// <summary>
        /// Bytes framed around the payload: three header bytes and two CRC bytes.
        /// </summary>
        const int SRXL2_OVERHEAD = 5;		// AA HDR1 LEN CRC CRC

        const byte SYVANIA_SRXL_ID = 0xA6;
        const byte SRXL_TELEM_ID = 0x80;

        /// <summary>
        /// Reused for every telemetry frame, so ProcessTelemetry must not run on two threads at
        /// once.
        /// </summary>
        byte[] _telemBuffer = new byte[80];

        private static Java.Util.UUID MY_UUID_SECURE = Java.Util.UUID.FromString( "5F65C010-AA82-4658-9E22-5696B3EABFA6" );

        public BluetoothTelemManager( Handler handler )
        {
            _btAdapter = BluetoothAdapter.DefaultAdapter;
            _state = STATE_NONE;
            _newState = _state;
            _uiHandler = handler;
        }

        /// <summary>
        /// Wraps a payload in a frame and sends it. For 10 payload bytes, the length byte is 15,
        /// the data sits at indexes 3 to 12 and the CRC at 13 and 14. A payload over 75 bytes
        /// returns -1 and sends nothing. When not connected, the frame is dropped but its length is
        /// still returned.
        /// </summary>
        public int ProcessTelemetry( byte[] bytes )
        {
            int bufferSize = -1;
            int min = bytes.Length + SRXL2_OVERHEAD;

            if( min <= 80 )
            {
                _telemBuffer[0] = SYVANIA_SRXL_ID;
                _telemBuffer[1] = SRXL_TELEM_ID;
                _telemBuffer[2] = (byte)min;

                for( int i = 0; i < bytes.Length; i++ )
                {
                    _telemBuffer[3 + i] = bytes[i];
                }

                ushort crc16 = Srxl2Crc.Crc16( _telemBuffer );

                // The CRC is stored high byte first.
                _telemBuffer[min - 2] = (byte)( ( crc16 >> 8 ) & 0xff );
                _telemBuffer[min - 1] = (byte)( crc16 & 0xff );

                // MESSAGE_NOT_FOR_UI keeps telemetry frames from being echoed to the UI handler.
                Write( _telemBuffer, min, MESSAGE_NOT_FOR_UI );

                bufferSize = min;
            }

            return bufferSize;
        }

        /**
     * Update UI title according to the current state of the connection
     */
        [MethodImpl( MethodImplOptions.Synchronized )]
        private void UpdateUserInterfaceTitle()
        {
            // The state goes to the handler as arg1 of MESSAGE_STATE_CHANGE.
            _state = GetState();
            _newState = _state;

            // Give the new state to the Handler so the UI Activity can update
            if( _uiHandler != null )
                _uiHandler.ObtainMessage( MESSAGE_STATE_CHANGE, _newState, MESSAGE_NOT_FOR_UI ).SendToTarget();
        }

        /**
         * Return the current connection state.
         */
        [MethodImpl( MethodImplOptions.Synchronized )]
        public int GetState()
        {
            // Synchronized instance methods lock on this, the same monitor Write takes with
            // lock(this).
            return _state;
        }

        /**
         * Return true if connected to a device.
         */
        [MethodImpl( MethodImplOptions.Synchronized )]
        public bool IsConnected()
        {
            return GetState() == STATE_CONNECTED;
        }

        /**
         * Start the service. Specifically start AcceptThread to begin a
         * session in listening (server) mode. */
        [MethodImpl( MethodImplOptions.Synchronized )]
        public void Start()
        {

            // Cancel any thread currently running a connection
            if( _connectedThread != null )
            {
                // Start always drops an open connection, but an existing accept thread is kept
                // rather than restarted.
                _connectedThread.Cancel();
                _connectedThread = null;
            }

            // Start the thread to listen on a BluetoothServerSocket
            if( _secureAcceptThread == null )
            {
                // The AcceptThread constructor sets the state to LISTEN before
                // UpdateUserInterfaceTitle reports it.
                _secureAcceptThread = new AcceptThread( this );
                _secureAcceptThread.Start();
            }

            UpdateUserInterfaceTitle();
        }

        /**
* Start the ConnectedThread to begin managing a Bluetooth connection
*
* @param socket The BluetoothSocket on which the connection was made
* @param device The BluetoothDevice that has been connected
*/
        [MethodImpl( MethodImplOptions.Synchronized )]
        public void Connected( BluetoothSocket socket, BluetoothDevice device )
        {

            // Cancel the thread that completed the connection
            if( _connectedThread != null )
            {
                // Called from the accept thread. Cancelling that thread closes the server socket,
                // so no second device is accepted.
                _connectedThread.Cancel(); _connectedThread = null;
            }

            // Cancel the accept thread because we only want to connect to one device
            if( _secureAcceptThread != null )
            {
                _secureAcceptThread.Cancel();
                _secureAcceptThread = null;
            }

            // Start the thread to manage the connection and perform transmissions
            _connectedThread = new ConnectedThread( socket, this );
            // ConnectedThread's constructor has already set the state to CONNECTED, which ends the
            // accept loop.
            _connectedThread.Start();

            // Send the name of the connected device back to the UI Activity
            if( _uiHandler != null )
            {
                Message msg = _uiHandler.ObtainMessage( MESSAGE_DEVICE_NAME );
                Bundle bundle = new Bundle();
                bundle.PutString( DEVICE_NAME, device.Name );
                msg.Data = bundle;
                _uiHandler.SendMessage( msg );
            }

            UpdateUserInterfaceTitle();
        }

        /**
 * Stop all threads
 */
        [MethodImpl( MethodImplOptions.Synchronized )]
        public void Stop()
        {

            if( _connectedThread != null )
            {
                _connectedThread.Cancel();
                _connectedThread = null;
            }

            if( _secureAcceptThread != null )
            {
                _secureAcceptThread.Cancel();
                _secureAcceptThread = null;
            }

            // Set after cancelling both threads, so the report below says NONE.
            _state = STATE_NONE;
            UpdateUserInterfaceTitle();
        }

        /**
* Write to the ConnectedThread in an unsynchronized manner
*
* @param outBuffer The bytes to write
*/
        public void Write( byte[] outBuffer, int length, int msgId )
        {
            // Create temporary object
            ConnectedThread r;
            // Synchronize a copy of the ConnectedThread
            lock( this )
            {
                if( _state != STATE_CONNECTED )
                    return;

                // The thread reference is copied under the lock and used outside it, so a slow
                // write does not block state changes. If the connection is cancelled in between,
                // an IOException from the closed socket is caught in ConnectedThread.Write.
                r = _connectedThread;
            }

            r.Write( outBuffer, length, msgId );
        }

        /**
* Indicate that the connection was lost and notify the UI Activity.
*/
        public void ConnectionLost()
        {
            if( _uiHandler != null )
            {
                Message msg = _uiHandler.ObtainMessage( MESSAGE_TOAST );
                Bundle bundle = new Bundle();
                bundle.PutString( TOAST, "Unable to connect device." );
                msg.Data = bundle;
                _uiHandler.SendMessage( msg );
            }
            // Start the service over to restart listening mode
            _state = STATE_NONE;
            // Resetting to NONE first means the state reported here is NONE until Start reports
            // LISTEN.
            UpdateUserInterfaceTitle();
            // Start builds a new accept thread only when none exists; Connected cleared the old
            // one.
            Start();
        }

        /**
     * This thread runs while listening for incoming connections. It behaves
     * like a server-side client. It runs until a connection is accepted
     * (or until cancelled).
     */
        private class AcceptThread : global::Java.Lang.Thread
        {
            // The local server socket
            private BluetoothServerSocket serverSocket;
            private BluetoothTelemManager service;

            public AcceptThread( BluetoothTelemManager service )
            {
                BluetoothServerSocket tmp = null;
                this.service = service;

                this.Name = "AcceptThread_Secure";

                SollazaLogger.WriteLine( "BTM: " + this.Name + " Created" );

                // Create a new listening server socket
                try
                {
                    // Listens with a fixed service UUID, so a client must use the same UUID to
                    // connect.
                    tmp = service._btAdapter.ListenUsingRfcommWithServiceRecord( NAME_SECURE, MY_UUID_SECURE );
                }
                catch( Java.IO.IOException e )
                {
                    SollazaLogger.WriteLine( "BTM: " + this.Name + " listen() failed: " + e.Message );
                }
                serverSocket = tmp;
                // The state becomes LISTEN once the server socket exists, before Run starts.
                if( tmp != null )
                    service._state = STATE_LISTEN;
            }

            /// <summary>
            /// Loops until connected. Any IOException from Accept, including one raised when Cancel
            /// closes the socket, ends the thread.
            /// </summary>
            public override void Run()
            {
                BluetoothSocket socket = null;
                SollazaLogger.WriteLine( "BTM: " + this.Name + " Started" );

                // Listen to the server socket if we're not connected
                while( serverSocket != null && service.GetState() != STATE_CONNECTED )
                {
                    try
                    {
                        // This is a blocking call and will only return on a successful connection or an exception
                        socket = serverSocket.Accept();
                    }
                    catch( Java.IO.IOException e )
                    {
                        Log.Error( TAG, "accept() failed", e );
                        SollazaLogger.WriteLine( "BTM: " + this.Name + " accept() failed: " + e.Message );

                        break;
                    }

                    // If a connection was accepted
                    if( socket != null )
                    {
                        // Locks this thread object, not the manager; GetState and Connected take
                        // the manager's lock themselves.
                        lock( this )
                        {
                            switch( service.GetState() )
                            {
                                case STATE_LISTEN:
                                    // Situation normal. Start the connected thread.
                                    SollazaLogger.WriteLine( "BTM: " + this.Name + " Connected" );
                                    service.Connected( socket, socket.RemoteDevice );
                                    break;
                                case STATE_NONE:
                                case STATE_CONNECTED:
                                    // Either not ready or already connected. Terminate new socket.
                                    try
                                    {
                                        SollazaLogger.WriteLine( "BTM: " + this.Name + ", Nothing Connected" );
                                        socket.Close();
                                    }
                                    catch( Java.IO.IOException e )
                                    {
                                        Log.Error( TAG, "Could not close unwanted socket", e );
                                    }
                                    break;
                            }
                        }
                    }
                }
                SollazaLogger.WriteLine( "BTM: " + this.Name + " Finished" );
            }

            public void Cancel()
            {
                try
                {
                    SollazaLogger.WriteLine( "BTM: " + this.Name + " Canceled" );
                    serverSocket?.Close();
                }
                catch( Java.IO.IOException e )
                {
                    Log.Error( TAG, "close() of server failed", e );
                }
            }
        }


        /**
         * This thread runs during a connection with a remote device.
         * It handles all incoming and outgoing transmissions.
         */
        private class ConnectedThread : global::Java.Lang.Thread
        {
            private BluetoothSocket socket;
            private Stream inStream;
            private Stream outStream;
            private BluetoothTelemManager service;

            public ConnectedThread( BluetoothSocket socket, BluetoothTelemManager service )
            {
                this.socket = socket;
                this.service = service;
                Stream tmpIn = null;
                Stream tmpOut = null;

                // Get the input and output streams
                try
                {
                    tmpIn = socket.InputStream;
                    tmpOut = socket.OutputStream;
                }
                catch( Java.IO.IOException e )
                {
                    Log.Error( TAG, "temp sockets not created", e );
                }

                inStream = tmpIn;
                outStream = tmpOut;

                service._state = STATE_CONNECTED;
            }

            public override void Run()
            {
                // One buffer serves every read and is passed to the handler as is, so receivers
                // must copy arg1 bytes before the next read overwrites them.
                byte[] recBuffer = new byte[1024];
                SollazaLogger.WriteLine( "BTM: ConnectedThread Started" );

                // Keep listening to the InputStream while connected
                while( service.GetState() == STATE_CONNECTED )
                {
                    try
                    {
                        // Read from the InputStream
                        int bytes = inStream.Read( recBuffer, 0, recBuffer.Length );
                        SollazaLogger.WriteLine( "BTM: ConnectedThread Received Msg: " + Encoding.ASCII.GetString( recBuffer ) );

                        // Send the obtained bytes to the UI Activity
                        if( service._uiHandler != null )
                            service._uiHandler.ObtainMessage( MESSAGE_READ, bytes, MESSAGE_NOT_FOR_UI, recBuffer ).SendToTarget();
                    }
                    catch( System.Exception e ) when ( e is Java.IO.IOException || e is System.IO.IOException )
                    {
                        Log.Error( TAG, "disconnected: " + e.Message );
                        SollazaLogger.WriteLine( "BTM: ConnectedThread Disconnected");
                        // A read failure reports a lost connection, which resets the state and
                        // restarts listening.
                        service.ConnectionLost();
                        break;
                    }
                }
            }

            /**
             * Write to the connected OutStream.
             * @param buffer  The bytes to write
             */
            public void Write( byte[] buffer, int length, int msgId )
            {
                // Write errors are logged and swallowed; the caller is not told.
                try
                {
                    // Length is clamped to the buffer size, so a too-large length sends the whole
                    // buffer.
                    int len = length;

                    if( len > buffer.Length )
                        len = buffer.Length;

                    outStream.Write( buffer, 0, len );
                    // Share the sent message back to the UI Activity
                    if( service._uiHandler != null && msgId != MESSAGE_NOT_FOR_UI )
                        service._uiHandler.ObtainMessage( msgId, MESSAGE_NOT_FOR_UI, MESSAGE_NOT_FOR_UI, buffer ).SendToTarget();
                }
                catch( System.Exception e ) when ( e is Java.IO.IOException || e is System.IO.IOException )
                {
                    Log.Error( TAG, "Exception during write: " + e.Message );
                }
            }

            public void Cancel()
            {
                try
                {
                    // Closing the socket makes a blocking Read in Run throw.
                    socket.Close();
                }
                catch( Java.IO.IOException e )
                {
                    Log.Error( TAG, "close() of connect socket failed", e );
                }
            }
        }
    }
}
