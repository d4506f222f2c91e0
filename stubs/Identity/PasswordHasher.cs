// Stand-in for the part of the Microsoft.AspNet.Identity package (not served here) that sign-in
// needs: checking a password against an Identity v2 hash (0x00, 16-byte salt, 32-byte PBKDF2
// HMAC-SHA1 subkey of 1000 iterations, in Base64).
using System;
using System.Linq;
using System.Security.Cryptography;

namespace Microsoft.AspNet.Identity
{
    public enum PasswordVerificationResult { Failed, Success }

    public class PasswordHasher
    {
        public PasswordVerificationResult VerifyHashedPassword(string hashedPassword, string providedPassword)
        {
            byte[] hash;
            try { hash = Convert.FromBase64String(hashedPassword ?? ""); }
            catch (FormatException) { return PasswordVerificationResult.Failed; }
            if (hash.Length != 49 || hash[0] != 0 || providedPassword == null) return PasswordVerificationResult.Failed;
            using (var pbkdf2 = new Rfc2898DeriveBytes(providedPassword, hash.Skip(1).Take(16).ToArray(), 1000))
            {
                return pbkdf2.GetBytes(32).SequenceEqual(hash.Skip(17)) ? PasswordVerificationResult.Success : PasswordVerificationResult.Failed;
            }
        }
    }
}
