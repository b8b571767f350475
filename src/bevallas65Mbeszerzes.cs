/*
 * Holds one record as six public auto-properties, with no logic, checks or links between them, so
 * any value a caller sets is read back unchanged.
 */
namespace naplodotnet;

using System;
using System.Runtime.CompilerServices;
public class bevallas65Mbeszerzes {
public string penzforgtipus {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
public DateTime stdat {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
public string sbsz {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
public decimal salap {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
public decimal sado {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
public int szorzo {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
/// <summary>
/// The empty constructor leaves the strings null, stdat at DateTime.MinValue, and the decimals and
/// szorzo at zero until they are assigned.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]
public bevallas65Mbeszerzes() {
}}
