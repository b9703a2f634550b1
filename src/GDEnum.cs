/*
 * Game-wide enums, and In, which tells whether a value is one of several: state.In(A, B) is
 * state == A || state == B.
 */
using System;

public static class GDEnum
{
    public enum GameState
    {
        Playing,
        Win,
        Failed
    }

    public static bool In<T>(this T value, params T[] values) where T : Enum
    {
        return Array.IndexOf(values, value) >= 0;
    }
}
