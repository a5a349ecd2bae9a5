/*
 * Ring buffer for outgoing bytes. Write appends a whole message or refuses it. GetLength and
 * Offset describe the next contiguous run for the socket to send, and OnSendCompleted moves past
 * what was sent. The two marks are the read and write positions, and _dataSize counts the bytes
 * between them.
 */
using UnityEngine;

public class SendCirBuf  
{
    protected byte[] _buffer = null; 

    protected int _sendMark = 0;
    protected int _writeMark = 0;
    protected int _dataSize = 0; 

    public byte[] Buffer
    {
        get
        {
            return _buffer; 
        }
    }

    public int Offset
    {
        get
        {
            return _sendMark;
        }
    }

    public bool Initialize(int bufferSize)
    {
        _buffer = new byte[bufferSize];
        if (null == _buffer)
            return false; 

        return true;
    }

    public void Clear()
    {
        _sendMark = _writeMark = _dataSize = 0; 
    }
     
    public bool Write(byte[] data, int size)
    {

        bool success = true; 

        int remain = _buffer.Length - _dataSize;
        // All or nothing: a message larger than the total free space is refused whole and never
        // partly queued.
        if (remain < size)
        {
            success = false; 
        }
        else
        {

            int offset = _buffer.Length - _writeMark; 
            // Example: a 4096-byte buffer with _writeMark 4090 and size 10 puts 6 bytes at the end
            // and 4 at index 0, leaving _writeMark at 4.
            if (offset < size)
            {
                System.Buffer.BlockCopy(data, 0, _buffer, _writeMark, offset);
                System.Buffer.BlockCopy(data, offset, _buffer, 0, size - offset);

               
                _writeMark = size - offset; 
            }
            else
            {
                System.Buffer.BlockCopy(data, 0, _buffer, _writeMark, size);
                _writeMark += size; 
            }

            _dataSize += size; 
        }

        return success; 
    }

    public int GetLength()
    {
        int length = 0; 

        if (0 < _dataSize)
        {
            int remain = _buffer.Length - _sendMark; 
            // Returns only the run up to the array end. With _sendMark 4090 and 10 bytes queued it
            // returns 6, and the other 4 go in a later send.
            length = (remain < _dataSize) ? remain : _dataSize;
        }

        return length; 
    }
    
    public bool OnSendCompleted(int sentSize)
    {
        _sendMark += sentSize;
        if (_buffer.Length <= _sendMark)
        {
            _sendMark -= _buffer.Length; 
        }

        _dataSize -= sentSize; 
        // Once everything is sent, both marks return to 0, so the next write starts from a
        // contiguous front.
        if (_sendMark == _writeMark && _dataSize <= 0)
        {
            Clear(); 
        }

        return (0 < _dataSize); 
    }
}
