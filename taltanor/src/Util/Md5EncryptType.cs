/*
 * Enum with two members, md516 as 0 and md532 as 1.
 */
using System.Security.Cryptography;

namespace taltanor.Util
{
    public enum Md5EncryptType
    {
        md516 = 0,
        md532 = 1
    }
}
