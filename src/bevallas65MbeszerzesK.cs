/*
 * Holds one record as nine public auto-properties: two dates, three strings besides penzforgtipus,
 * two decimals and szorzo. Nothing checks or relates them, so ksszkidat may, for example, fall
 * before kstdat.
 */
namespace naplodotnet;

using System;
using System.Runtime.CompilerServices;
public class bevallas65MbeszerzesK {
/// <summary>
/// NoInlining on each accessor stops the JIT from inlining these property calls; otherwise each
/// behaves as a plain auto-property.
/// </summary>
public string penzforgtipus {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
public DateTime kstdat {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
public DateTime ksszkidat {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
public string ksbsz {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
public string ksebsz {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
public string kssztip {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
public decimal ksalap {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
public decimal ksado {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
public int szorzo {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
/// <summary>
/// Nothing is set here, so both dates start at DateTime.MinValue until assigned.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]
public bevallas65MbeszerzesK() {
}}
