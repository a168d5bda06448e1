// Stand-in for the Anti-Cheat Toolkit: ObscuredBool, a bool kept XOR-ed under a random key.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Unlike the Anti-Cheat Toolkit, tampering is never reported to ObscuredCheatingDetector; a
    /// changed hiddenValue just decrypts to another value.
    /// </summary>
    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        [SerializeField] private int currentCryptoKey;
        [SerializeField] private int hiddenValue;

        private ObscuredBool(bool value)
        {
            currentCryptoKey = ObscuredKey.NewInt();
            hiddenValue = (value ? 1 : 0) ^ currentCryptoKey;
        }

        private bool Decrypt() { return (hiddenValue ^ currentCryptoKey) != 0; }

        public void RandomizeCryptoKey()
        {
            this = new ObscuredBool(Decrypt());
        }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.Decrypt(); }

        public bool Equals(ObscuredBool other) { return Decrypt() == other.Decrypt(); }
        public override bool Equals(object obj) { return obj is ObscuredBool && Equals((ObscuredBool)obj); }
        public override int GetHashCode() { return Decrypt().GetHashCode(); }
        public override string ToString() { return Decrypt().ToString(); }
    }
}
