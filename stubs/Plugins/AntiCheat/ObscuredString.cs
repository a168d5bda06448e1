// Stand-in for the Anti-Cheat Toolkit: ObscuredString, a string's UTF-8 bytes kept XOR-ed under a random key.
using System;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Unlike the Anti-Cheat Toolkit, which keeps a fake value and tells a running
    /// ObscuredCheatingDetector of tampering, changed hidden bytes here just decrypt to another
    /// string.
    /// </summary>
    [Serializable]
    public sealed class ObscuredString : IEquatable<ObscuredString>
    {
        [SerializeField] private int currentCryptoKey;
        [SerializeField] private byte[] hiddenValue;

        private ObscuredString(string value) { Hide(value); }

        private void Hide(string value)
        {
            currentCryptoKey = ObscuredKey.NewInt();
            hiddenValue = Xor(Encoding.UTF8.GetBytes(value), currentCryptoKey);
        }

        // bytes, not chars: an XOR-ed char may be a lone surrogate, which serializers do not keep
        private static byte[] Xor(byte[] bytes, int key)
        {
            for (int i = 0; i < bytes.Length; i++) bytes[i] ^= (byte)(key >> (i % 4) * 8);
            return bytes;
        }

        private string Decrypt() { return Encoding.UTF8.GetString(Xor((byte[])hiddenValue.Clone(), currentCryptoKey)); }

        public void RandomizeCryptoKey() { Hide(Decrypt()); }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return value == null ? null : value.Decrypt(); }

        public static bool operator ==(ObscuredString a, ObscuredString b) { return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b)); }
        public static bool operator !=(ObscuredString a, ObscuredString b) { return !(a == b); }

        public bool Equals(ObscuredString other) { return !ReferenceEquals(other, null) && Decrypt() == other.Decrypt(); }
        public override bool Equals(object obj) { return Equals(obj as ObscuredString); }
        public override int GetHashCode() { return Decrypt().GetHashCode(); }
        public override string ToString() { return Decrypt(); }
    }
}
