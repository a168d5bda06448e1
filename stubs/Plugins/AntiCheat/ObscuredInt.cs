// Stand-in for the Anti-Cheat Toolkit: ObscuredInt, an int kept XOR-ed under a random key.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Unlike the Anti-Cheat Toolkit, which keeps a fake value and tells a running
    /// ObscuredCheatingDetector of tampering, a changed hiddenValue here goes unnoticed.
    /// </summary>
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        [SerializeField] private int currentCryptoKey;
        [SerializeField] private int hiddenValue;

        private ObscuredInt(int value)
        {
            currentCryptoKey = ObscuredKey.NewInt();
            hiddenValue = value ^ currentCryptoKey;
        }

        private int Decrypt() { return hiddenValue ^ currentCryptoKey; }

        public void RandomizeCryptoKey()
        {
            this = new ObscuredInt(Decrypt());
        }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.Decrypt(); }

        public bool Equals(ObscuredInt other) { return Decrypt() == other.Decrypt(); }
        public override bool Equals(object obj) { return obj is ObscuredInt && Equals((ObscuredInt)obj); }
        public override int GetHashCode() { return Decrypt().GetHashCode(); }
        public override string ToString() { return Decrypt().ToString(); }
    }

    internal static class ObscuredKey
    {
        // never 0, so an assigned value is never kept in plain
        public static int NewInt() { return System.Random.Shared.Next(1, int.MaxValue); }
    }
}
