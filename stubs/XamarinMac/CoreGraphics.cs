// Stands in for Xamarin.Mac (CoreGraphics, System.nfloat) on this machine: plain values, no drawing.
#pragma warning disable CS8981
namespace System
{
    public readonly struct nfloat
    {
        readonly double value;

        nfloat(double value) { this.value = value; }

        public static implicit operator nfloat(double value) => new nfloat(value);

        public static implicit operator double(nfloat value) => value.value;
    }
}

namespace CoreGraphics
{
    using System;

    public struct CGSize
    {
    }

    public struct CGRect
    {
        public CGRect(nfloat x, nfloat y, nfloat width, nfloat height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public nfloat X { get; }
        public nfloat Y { get; }
        public nfloat Width { get; }
        public nfloat Height { get; }
        public CGSize Size => new CGSize();
    }
}
