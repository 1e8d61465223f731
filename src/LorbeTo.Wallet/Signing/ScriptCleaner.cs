using System.Collections.Generic;

public static class ScriptCleaner
{
    /// <summary>
    /// Drops every occurrence of the op code, stepping over pushed data.
    /// </summary>
    public static byte[] RemoveOpCode(byte[] script, byte opCode)
    {
        var result = new List<byte>(script.Length);
        int i = 0;
        while (i < script.Length)
        {
            byte op = script[i];
            int size = 1;
            if (op < 76)
            {
                size += op;
            }
            else if (op == 76)
            {
                size += 1 + script[i + 1];
            }
            else if (op == 77)
            {
                size += 2 + (script[i + 1] | script[i + 2] << 8);
            }
            else if (op == 78)
            {
                size += 4 + (script[i + 1] | script[i + 2] << 8 | script[i + 3] << 16 | script[i + 4] << 24);
            }

            size = System.Math.Min(size, script.Length - i);
            if (op != opCode)
            {
                result.AddRange(new System.ArraySegment<byte>(script, i, size));
            }

            i += size;
        }

        return result.ToArray();
    }
}
