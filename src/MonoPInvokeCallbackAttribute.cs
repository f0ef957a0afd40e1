/*
 * Attribute whose constructor takes a type argument and discards it; it holds no data.
 */
using System;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute(Type type)
    {
    }
}
