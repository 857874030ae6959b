/*
 * Delegate shapes that turn one input value into another, untyped and generic.
 */
using System;

namespace LitJson
{
    internal delegate Object ImporterFunc (Object input);
    public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
}
