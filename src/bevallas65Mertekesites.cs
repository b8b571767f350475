/*
 * Holds one record as six public auto-properties, shaped like bevallas65Mbeszerzes but with
 * v-prefixed names, and with no logic or validation.
 */
namespace naplodotnet;

using System;
using System.Runtime.CompilerServices;
public class bevallas65Mertekesites {
public string penzforgtipus {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
public DateTime vtdat {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
public string vbsz {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
public decimal valap {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
public decimal vado {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
public int szorzo {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
/// <summary>
/// With this empty constructor, unset strings stay null, vtdat stays DateTime.MinValue, and valap,
/// vado and szorzo stay zero.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]
public bevallas65Mertekesites() {
}}
