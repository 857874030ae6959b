/*
 * A fixed-capacity byte buffer that tracks unread data as the bytes between a read pointer and a
 * write pointer. Write appends at the write pointer. ReadInt32 and GetStream consume from the read
 * pointer, and ReadPtr can move it back to undo a read. Crunch slides unread bytes to the front to
 * reclaim consumed space. The bounds 0 <= read <= write <= capacity are checked only by
 * Debug.Assert, so they hold in release builds only if callers respect them.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Ice.LibClient
{
    /// <summary>
    /// 消息缓存块。
    /// </summary>
    public class MessageBlock
    {
        /// <summary>
        /// 缓存。
        /// </summary>
        private byte[] _cache;

        /// <summary>
        /// 读指针。
        /// </summary>
        private int _rdPtr;

        /// <summary>
        /// 写指针。
        /// </summary>
        private int _wrPtr;

        /// <summary>
        /// 初始化。
        /// </summary>
        /// <param name="maxLength">最大长度</param>
        public MessageBlock(int maxLength)
        {
            // Capacity is fixed here and never grows, so once the write pointer nears the end,
            // Write refuses data until Crunch reclaims space.
            _cache = new byte[maxLength];
            _rdPtr = 0;
            _wrPtr = 0;
        }

        /// <summary>
        /// 数据段长度。
        /// </summary>
        public int Length { get { return _wrPtr - _rdPtr; } }

        /// <summary>
        /// 剩余空间大小。
        /// </summary>
        public int Space { get { return _cache.Length - _wrPtr; } }

        /// <summary>
        /// 向缓存块写入数据。
        /// </summary>
        /// <param name="dataBlock">数据</param>
        /// <param name="dataLen">长度</param>
        /// <returns>写入长度</returns>
        public int Write(byte[] dataBlock, int dataLen)
        {
            // These asserts compile away outside debug builds, so release callers must pass a
            // positive length no larger than the array.
            Debug.Assert(dataBlock != null);

            Debug.Assert(dataLen > 0);
            Debug.Assert(dataBlock.Length >= dataLen);

            // 空间不够了。
            if (dataLen > Space)
                return 0;

            // 复制数据。
            Array.Copy(dataBlock, 0, _cache, _wrPtr, dataLen);

            // Writes are all-or-nothing. With capacity 10 and the write pointer at 8, Space is 2,
            // so writing 3 bytes returns 0 and leaves the buffer unchanged.
            _wrPtr += dataLen;
            return dataLen;
        }

        /// <summary>
        /// 读取一个32位整数(读指针会递增4个字节)。
        /// </summary>
        /// <returns></returns>
        public int ReadInt32()
        {
            Debug.Assert(Length >= 4);

            // BitConverter decodes in the platform's byte order, and the read pointer moves past
            // the 4 bytes.
            int value = BitConverter.ToInt32(_cache, _rdPtr);
            _rdPtr += 4;

            return value;
        }

        /// <summary>
        /// 读取一个32位整数(不影响读指针)。
        /// </summary>
        /// <returns></returns>
        public int PeekInt32()
        {
            Debug.Assert(Length >= 4);

            return BitConverter.ToInt32(_cache, _rdPtr);
        }

        /// <summary>
        /// 调整读指针(可正可负)。
        /// </summary>
        /// <param name="ahOffset">调整值</param>
        /// <returns>读指针</returns>
        public int ReadPtr(int ahOffset)
        {
            // A negative offset rewinds over already-read bytes, as ProtoHelper does with -8 when
            // a frame is incomplete.
            _rdPtr += ahOffset;

            Debug.Assert((_rdPtr >= 0) && (_rdPtr <= _wrPtr));

            return _rdPtr;
        }

        /// <summary>
        /// 获取长度有限的流并移动内部读指针
        /// </summary>
        /// <param name="dataLen"></param>
        /// <returns></returns>
        public MemoryStream GetStream(int dataLen)
        {
            Debug.Assert(dataLen <= this.Length); // DataLen未超长

            // The stream wraps the cache array itself, read-only, so it must be consumed before a
            // later Crunch or Write overwrites those bytes.
            MemoryStream msResult = new MemoryStream(_cache, _rdPtr, dataLen, false);

            _rdPtr += dataLen; //  移动内部读指针

            return msResult;
        }

        /// <summary>
        /// 压缩。
        /// </summary>
        public void Crunch()
        {
            // Nothing has been consumed, so there is no space to reclaim.
            if (_rdPtr == 0)
                return;

            // 读指针超过缓冲区1/5时才开始压缩
            if (_rdPtr < _cache.Length / 5)
                return;

            // 缓存区已无数据
            if (Length == 0)
            {
                // All data has been read, so both pointers reset without copying.
                _wrPtr = 0;
                _rdPtr = 0;
                return;
            }

            int length = Length;
            // Array.Copy handles the overlapping ranges. With capacity 100, read 30 and write 50,
            // 20 bytes move to offset 0, giving read 0 and write 20, and Space grows from 50 to
            // 80. With read below 20, the method returns before this point.
            Array.Copy(_cache, _rdPtr, _cache, 0, length);

            _rdPtr = 0;
            _wrPtr = length;
        }
    }

}
