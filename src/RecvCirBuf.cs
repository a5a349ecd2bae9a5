/*
 * Ring buffer that splits incoming stream bytes into messages. Each message starts with an
 * unsigned 16-bit length, read in the platform's byte order, and that length counts the prefix
 * itself. The socket side gets the next contiguous free region from GetOffset and LeftSpace,
 * writes into Buffer, and reports the count to OnReceiveCompleted. The consumer calls
 * ReadCompleteData, which returns one whole message or 0. The three position fields track the
 * readable span.
 */
using UnityEngine;
using System;

public class RecvCirBuf
{
    protected byte[] _buffer = null;

    protected byte[] _sizeBuffer = null;

    protected int _dataStart = 0; // 읽기 할 시작 지점 

    protected int _dataEnd = 0; // 마지막 데이터 끝 + 1 

    protected int _dataSize = 0; // 현재 보유한 데이터 수 

    /// <summary>
    /// Holds the parsed length of the message at _dataStart; 0 means that length has not been
    /// parsed yet.
    /// </summary>
    protected int _reservedDataSize = 0; 

    public byte[] Buffer
    {
        get
        {
            return _buffer; 
        }
    }

    public int LeftSpace
    {
        get
        {
            // Example in a 4096-byte ring: start 100 and end 4000 give 96. After writing wraps to
            // end 50, the result is 50.
            return (_dataEnd < _dataStart) ? (_dataStart - _dataEnd) : (_buffer.Length - _dataEnd);
        }
    }



    protected int ReadSize()
    {
        if (_dataSize < _sizeBuffer.Length)
            return 0;

        if (0 < _reservedDataSize)
            return _reservedDataSize; 

        int remain = _buffer.Length - _dataStart;

        ushort size = 0; 

        // The prefix can straddle the array end. With remain 1, one byte comes from the last slot
        // and the other from index 0, and the two are joined in _sizeBuffer.
        if (remain < _sizeBuffer.Length)
        {
            System.Buffer.BlockCopy(_buffer, _dataStart, _sizeBuffer, 0, remain);
            System.Buffer.BlockCopy(_buffer, 0, _sizeBuffer, remain, _sizeBuffer.Length - remain); 

            size = System.BitConverter.ToUInt16(_sizeBuffer, 0);
        }
        else
        {
            size = System.BitConverter.ToUInt16(_buffer, _dataStart); 
        }

        // Cached, so later calls made while the body is still arriving skip parsing it again.
        _reservedDataSize = size; 

        return size; 
    }

    

    public bool Initialize(int bufferSize, int sizeBufferSize)
    {
        _buffer = new byte[bufferSize]; 
        if (null == _buffer)
            return false;

        _sizeBuffer = new byte[sizeBufferSize];
        if (null == _sizeBuffer)
            return false; 

        return true;
    }

    public int GetOffset()
    {
        // 버퍼의 끝에 도달했으나 처음 부터 다시 사용해도 괜찮은 경우
        if (_dataEnd == _buffer.Length)
        {
            // Writing has reached the array end. If _dataStart is 0 the front is occupied and -1
            // reports no room; otherwise writing wraps to index 0.
            if (_dataStart == 0)
                return -1;


            _dataEnd = 0;
        }

        return _dataEnd;
    }
     

    public void OnReceiveCompleted(int recvSize)
    {
        _dataEnd += recvSize;
        _dataSize += recvSize;
    }

    public void Clear()
    {
        // _reservedDataSize is left unchanged here, so ReadCompleteData resets it before calling
        // Clear.
        _dataStart = _dataEnd = _dataSize = 0;
    }

    // 하나의 완전한 단위 데이터를 읽어서 반환 
    public int ReadCompleteData(byte[] userBuf)
    {
        int retSize = 0;
        int readSize = 0; 
        if (0 < _dataSize)
        {
            readSize = ReadSize();
            // These lengths can never be delivered: one shorter than the prefix, one longer than
            // the whole ring, or one larger than userBuf.
            if (_sizeBuffer.Length <= _dataSize &&
                (readSize < _sizeBuffer.Length || _buffer.Length < readSize || null == userBuf || userBuf.Length < readSize))
            {
                // 길이 정보가 올바르지 않으면 스트림을 이어서 해석할 수 없으므로 보유 데이터를 버림
                _reservedDataSize = 0;
                Clear();
                return 0;
            }

            // The prefix is included in the copy, so a length of 10 copies 2 prefix bytes and 8
            // body bytes. While fewer bytes are held, nothing is consumed and 0 is returned.
            if (readSize <= _dataSize)
            {
                int remain = _buffer.Length - _dataStart;
                // Example: a 4096-byte ring with start 4090 and length 10 gives remain 6. It
                // copies 6 bytes from the end and 4 from index 0, and start becomes 4.
                if (remain < readSize)
                {
                    System.Buffer.BlockCopy(_buffer, _dataStart, userBuf, 0, remain);
                    System.Buffer.BlockCopy(_buffer, 0, userBuf, remain, readSize - remain);
                    _dataStart = readSize - remain; 
                }
                else
                {
                    System.Buffer.BlockCopy(_buffer, _dataStart, userBuf, 0, readSize);
                    _dataStart += readSize;
                }
                _dataSize -= readSize; 

                _reservedDataSize = 0;

                // An emptied ring resets to offset 0, which gives the next receive the full
                // contiguous space.
                if (_dataSize <= 0)
                {
                    Clear();
                }

                retSize = readSize; 
            }

        }


        return retSize; 
    }
}
