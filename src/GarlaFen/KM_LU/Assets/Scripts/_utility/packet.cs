/*
 * Holds the server command codes and the login text format, plus a character-wise XOR coder.
 * Login_req separates fields with \Km0 and ends with \Km1, e.g.
 * "1001\Km0id\Km0score\Km0country\Km1". Pack XORs each character with the key character at the
 * same index modulo the key length, so packing twice restores the input.
 */
using UnityEngine;

public class packet : MonoBehaviour
{
    public const char split = ',';
    public const string split_replace = "\\Km0";

    public const char end = ';';
    public const string end_replace = "\\Km1";

    public enum Cmd
    {
        _LOGIN_REQ = 1001,
        _TOP_REQ = 1002,
        _VERSION_REQ = 1003,
        TEST = 9999,
    }

    public class BasePacket
    {
        protected int cmd;
    }

    public class Login_req : BasePacket
    {
        public Login_req()
        {
            cmd = (int)Cmd._LOGIN_REQ;
        }

        public string BuildLogin(string _udid, string _score, string _country)
        {
            return cmd + split_replace + _udid + split_replace + _score + split_replace + _country + end_replace;
        }
    }


    static string codeword = "PACK_KEY_PLACEHOLDER";

    public static string Pack(string source, bool encrypt = false)
    {
        string result = string.Empty;

        for (int i = 0; i < source.Length; i++)
        {
            result = result + (char)(source[i] ^ codeword[i % codeword.Length]);
        }

        return result;
    }
}
