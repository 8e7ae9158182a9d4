/*
 * Integer character codes for Greek letters, for callers that cast a constant to char when they
 * need the symbol itself in text.
 */
using System;

namespace AnalysisLibrary
{
    public class Greek
    {
        public const Int32 Alpha = 0x3B1;
        public const Int32 Beta = 0x3B2;
        public const Int32 Gamma = 0x3B3;
        public const Int32 Delta = 0x3B4;
        public const Int32 Epsilon = 0x3B5;
        public const Int32 Zeta = 0x3B6;
        public const Int32 Eta = 0x3B7;
        public const Int32 Theta = 0x3B8;
        public const Int32 Iota = 0x3B9;
        public const Int32 Kappa = 0x3BA;
        public const Int32 Lambda = 0x3BB;
        public const Int32 Mu = 0x3BC;
        public const Int32 Nu = 0x3BD;
        public const Int32 Xi = 0x3BE;
        public const Int32 Omicron = 0x3BF;
        public const Int32 Pi = 0x3C0;
        public const Int32 Rho = 0x3C1;
        public const Int32 Sigma = 0x3C3;
        public const Int32 Tau = 0x3C4;
        public const Int32 Upsilon = 0x3C5;
        /// <summary>
        /// Phi and CPhi hold the same value, while the lowercase phi holds a different one, so the
        /// case of the name decides which letter a caller gets.
        /// </summary>
        public const Int32 Phi = 0x3A6;
        public const Int32 phi = 0x3C6;
        public const Int32 CPhi = 0x03A6;
        public const Int32 Chi = 0x3c7;
        public const Int32 Psi = 0x3C8;
        /// <summary>
        /// CPsi and Psi differ in the same way.
        /// </summary>
        public const Int32 CPsi = 0x03A8;
        public const Int32 Omega = 0x3C9;
    }
}
