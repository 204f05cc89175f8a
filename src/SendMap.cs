/*
 * Converts a float grid to bytes and back, writing two Int32 sizes (rows, then columns) followed
 * by every value in row-major order as 4-byte floats. A null grid is written as sizes -1, -1 and
 * reads back as default(T).
 */
using System.IO;

public class SendMap
{
    //Serialização do grid
    public static byte[] Serialize(float[,] toSerialize)
    {
        MemoryStream ms = new MemoryStream();
        using (BinaryWriter writer = new BinaryWriter(ms))
        {
            if (toSerialize == null)
            {
                writer.Write(-1);
                writer.Write(-1);
            }
            else
            {
                int rows = toSerialize.GetLength(0);
                int columns = toSerialize.GetLength(1);
                writer.Write(rows);
                writer.Write(columns);
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < columns; j++)
                    {
                        writer.Write(toSerialize[i, j]);
                    }
                }
            }
        }
        // ToArray still works after the writer's using block has disposed the stream.
        return ms.ToArray();
    }

    public static T Deserialize<T>(byte[] toDeserialize)
    {
        MemoryStream ms = new MemoryStream(toDeserialize);
        using (BinaryReader reader = new BinaryReader(ms))
        {
            int rows = reader.ReadInt32();
            int columns = reader.ReadInt32();
            if (rows < 0 || columns < 0)
            {
                return default(T);
            }
            // For example, a 3x4 grid needs 48 bytes after the 8-byte header, and fewer remaining
            // bytes throw before the array is allocated; multiplying in long keeps the product
            // from overflowing int.
            long remaining = ms.Length - ms.Position;
            if ((long)rows * columns * sizeof(float) > remaining)
            {
                throw new EndOfStreamException();
            }
            float[,] grid = new float[rows, columns];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    grid[i, j] = reader.ReadSingle();
                }
            }
            // T must be float[,] here, otherwise the cast throws.
            return (T)(object)grid;
        }
    }
}
