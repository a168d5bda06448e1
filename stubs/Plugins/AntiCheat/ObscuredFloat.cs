// Stand-in for the Anti-Cheat Toolkit: ObscuredFloat, a float's bits kept XOR-ed under a random key.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Unlike the Anti-Cheat Toolkit, tampering is never reported to ObscuredCheatingDetector; a
    /// changed hiddenValue just decrypts to another float.
    /// </summary>
    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        [SerializeField] private int currentCryptoKey;
        [SerializeField] private int hiddenValue;

        private ObscuredFloat(float value)
        {
            currentCryptoKey = ObscuredKey.NewInt();
            hiddenValue = BitConverter.SingleToInt32Bits(value) ^ currentCryptoKey;
        }

        private float Decrypt() { return BitConverter.Int32BitsToSingle(hiddenValue ^ currentCryptoKey); }

        public void RandomizeCryptoKey()
        {
            this = new ObscuredFloat(Decrypt());
        }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.Decrypt(); }

        public bool Equals(ObscuredFloat other) { return Decrypt().Equals(other.Decrypt()); }
        public override bool Equals(object obj) { return obj is ObscuredFloat && Equals((ObscuredFloat)obj); }
        public override int GetHashCode() { return Decrypt().GetHashCode(); }
        public override string ToString() { return Decrypt().ToString(); }
    }
}
