/*
 * Abstract Unity component for a TCP client that services its socket once per frame without
 * blocking. Connect starts an asynchronous connect, and a coroutine calls OnConnected when the
 * attempt finishes. Each Update reads any ready bytes into the RecvCirBuf, calls OnReceived if
 * some arrived, and then flushes queued bytes from the SendCirBuf. Subclasses queue output with
 * Send(byte[], int) and implement the three abstract callbacks. A receive or send that returns
 * zero bytes closes the socket and raises OnUnnaturalDisconnected.
 */
using UnityEngine;
using System.Collections;
using System.Net.Sockets;
using System.Net;
using System;
using JALRODEX;

public abstract class NetworkManager : MonoBehaviour
{ 
    protected Socket _socket = null;

    protected RecvCirBuf _recvBuf = null;
    protected SendCirBuf _sendBuf = null;

    [SerializeField]
    protected string _hostName = "127.0.0.1";
    [SerializeField]
    protected int _port = 7000;

    [SerializeField]
    protected int _recvBufferSize = 4096;
    [SerializeField]
    protected int _sizeBufferSize = 2;

    [SerializeField]
    protected int _sendBufferSize = 4096;

    #region PROPERTYS
    public string HostName
    {
        get { return _hostName; }
        set { _hostName = value; }
    }

    public int Port
    {
        get { return _port; }
        set { _port = value; }
    }
    #endregion PROPERTYS

    #region UNITY_FUCNTIONS
    protected void Awake()
    {
        useGUILayout = false;

        _recvBuf = new RecvCirBuf();
        if (null == _recvBuf)
        {
            AppHelper.Quit("Failed: _recvBuf = new RecvCirBuf()");
            return;
        }

        if (false == _recvBuf.Initialize(_recvBufferSize, _sizeBufferSize))
        {
            AppHelper.Quit();
            return; 
        }

        _sendBuf = new SendCirBuf();
        if (null == _sendBuf)
        {
            AppHelper.Quit("Failed: _sendBuf = new SendCirBuf()");
            return;
        }

        if (false == _sendBuf.Initialize(_sendBufferSize))
        {
            AppHelper.Quit();
            return;
        }

        // Reached only if both buffers initialized. It keeps the connection and its buffers alive
        // across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    protected void Update()
    {

        // Receiving comes first, so OnReceived handles this frame's input before any queued output
        // is sent.
        if (Recv() > 0)
        {
            OnReceived();
        }
        Send();
    }

    protected void OnDestroy()
    {
        // Closes the socket without a shutdown handshake, then resets and releases both buffers.
        Disconnect(false); 

        if (null != _sendBuf)
        {
            _sendBuf.Clear();
            _sendBuf = null; 
        }

        if (null != _recvBuf)
        {
            _recvBuf.Clear();
            _recvBuf = null;
        }
    }
    #endregion UNITY_FUNCTIONS

    private void OnConnectCompleted(IAsyncResult ar)
    {
        Socket socket = (Socket)ar.AsyncState;
        try
        {
            // Exceptions are swallowed here, so a refused or cancelled connect still completes the
            // IAsyncResult. The coroutine then calls OnConnected even though the socket is not
            // connected.
            socket.EndConnect(ar);
        }
        catch (SocketException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
    }
  

    protected virtual int Recv()
    {
        if (null == _socket || false == _socket.Connected)
            return 0;

        int recvd = 0; 

        // A zero-microsecond Poll checks readiness without waiting, so Update never blocks. A
        // readable socket that returns zero bytes means the peer has closed.
        if (_socket.Poll(0, SelectMode.SelectRead))
        {
            int recvOffset = _recvBuf.GetOffset();
            int leftSpaceSize = _recvBuf.LeftSpace;

            // Reads at most the contiguous free space from the ring's write position. Data that
            // would land past the array end waits for a later frame, after GetOffset wraps.
            recvd = _socket.Receive(_recvBuf.Buffer, recvOffset, leftSpaceSize, SocketFlags.None);
            if (0 == recvd)
            {
                Disconnect(false);
                OnUnnaturalDisconnected();
            }
            else
            {
                _recvBuf.OnReceiveCompleted(recvd);
            }
        }

        return recvd; 
    }

    protected virtual void Send()
    {
        if (null == _socket || false == _socket.Connected)
            return;

        int toSendSize = _sendBuf.GetLength();
        if (0 < toSendSize)
        {
            if (_socket.Poll(0, SelectMode.SelectWrite))
            {

                // Sends only the contiguous run that starts at the send mark. A remainder that
                // wraps to the buffer front goes out on a later frame.
                int sentSize = _socket.Send(_sendBuf.Buffer, _sendBuf.Offset, toSendSize, SocketFlags.None); 
                if (0 == sentSize)
                {
                    Disconnect(false);
                    OnUnnaturalDisconnected();
                }
                else
                {
                    _sendBuf.OnSendCompleted(sentSize);
                }
            }
        }
    }

    public virtual bool Connect()
    {
        // If a socket already exists, the call returns true and does not reconnect.
        if (null == _socket)
        {
            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            if (null == _socket)
                return false;

            _socket.NoDelay = true;

            // Name resolution blocks the main thread, and only the first IPv4 address is tried.
            IPAddress ipAddr = Array.Find(Dns.GetHostAddresses(_hostName), a => a.AddressFamily == AddressFamily.InterNetwork);
            if (null == ipAddr)
            {
                Disconnect(false);
                return false;
            }
            // The socket is passed as the state object so the callback can call EndConnect on it.
            StartCoroutine(CheckConnectingSynchronized(_socket.BeginConnect(ipAddr, _port, new AsyncCallback(OnConnectCompleted), _socket)));
        }

        return true;
    }

    public virtual void Disconnect(bool bShutdown)
    {
        if (null != _socket)
        {
            if (true == bShutdown)
            {
                // The shutdown handshake happens only when asked; Disconnect(false) just closes.
                _socket.Shutdown(SocketShutdown.Both);  
            }

            _socket.Close();
            _socket = null; 
        }
    }

    public virtual bool Send(byte[] buffer, int size)
    {
        if (null == _socket || false == _socket.Connected)
            return false;

        // Only queues the bytes; they leave in the next Update's Send. Returns false when
        // disconnected or when the buffer lacks room for the whole message.
        return _sendBuf.Write(buffer, size);
    }

    /// <summary>
    /// 프로토콜 명령어 수와 실제 구현한 processor가 일치하는 경우 연결 허가
    /// </summary>
    public bool CheckProtocol()
    {
        int idx = 0;
        // Enum.GetValues yields the commands sorted by value, and idx pairs each one with the
        // analyzer delegate at the same position. For a command named Login, the delegate at that
        // index must be a method named OnLogin. The first mismatch refuses the whole check.
        foreach (SocketP2PProtocol.Command command in Enum.GetValues(typeof(SocketP2PProtocol.Command)))
        {
            string onCommand = "On" + command.ToString();
            string onProcessMethod = TCPP2PAnalyzer.GetDelegator(idx).Method.Name;

            if (false == onCommand.Equals(onProcessMethod))
                return false;
            idx++;
        }
        return true;
    }

    public void OpenLog()
    {
    }

    public void CloseLog()
    {
    }

    public void WriteLog(string message)
    {
    }

    private IEnumerator CheckConnectingSynchronized(IAsyncResult asyncResult)
    {
        // Checked once per frame, so OnConnected runs on the main thread rather than inside the
        // socket callback.
        while (asyncResult.IsCompleted == false)
        {
            yield return null;
        }

        OnConnected();
    }


    #region PROTOCOL_FUNCS
    protected abstract void OnConnected();
    protected abstract void OnUnnaturalDisconnected();

    protected abstract void OnReceived();

    #endregion
}
