/*
 * Converts objects to and from BSON bytes with Json.NET, using one shared JsonSerializer. Ready
 * creates that serializer and Cleanup drops it. Serialize and Deserialize both depend on Ready
 * having run first.
 */
using UnityEngine;
using Newtonsoft.Json.Bson;
using System.IO;
using Newtonsoft.Json;

public static class BsonHelper 
{
    /// <summary>
    /// Shared by Serialize and Deserialize. It is null until Ready runs and again after Cleanup,
    /// and while it is null both calls fail on it.
    /// </summary>
    private static JsonSerializer _serializer = null; 
    public static bool Ready()
    {
        _serializer = new JsonSerializer();
        if (_serializer == null)
            return false;

        return true;
    }

    public static void Cleanup()
    {
        _serializer = null; 
    }

    public static byte[] Serialize(object value)
    {
        var mstream = new MemoryStream();
        byte[] buffer = null;

        if (null != mstream)
        {
            var writer = new BsonWriter(mstream);
            if (null != writer)
            {
                _serializer.Serialize(writer, value);

                // ToArray returns a copy of the stream's bytes, so the result stays valid after
                // the stream is closed below.
                buffer = mstream.ToArray();
                writer.Close();
                writer = null;
            }

            mstream.Close();
            mstream = null;
        }


        return buffer;
    }

    public static T Deserialize<T>(byte[] buffer, int offset, int count) where T : class
    {
        // Reads only the count bytes that start at offset, so a message can be decoded straight
        // out of a larger receive buffer. A range that runs past the end of buffer throws here.
        var mstream = new MemoryStream(buffer, offset, count);
        T value = default(T);

        if (null != mstream)
        {
            var reader = new BsonReader(mstream);
            if (null != reader)
            {
                value = _serializer.Deserialize<T>(reader);

                reader.Close();
                reader = null;
            }

            mstream.Close();
            mstream = null; 
        }
       
        return value; 
    }

}
