/*
 * Holds one record as nine public auto-properties that match bevallas65MbeszerzesK field for field
 * under kv-prefixed names. It has only accessors and an empty constructor, and no rule ties the
 * two dates or the two decimals together.
 */
namespace naplodotnet;

using System;
using System.Runtime.CompilerServices;
public class bevallas65MertekesitesK {
public string penzforgtipus {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
public DateTime kvtdat {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
public DateTime kvszkidat {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
public string kvbsz {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
public string kvebsz {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
/// <summary>
/// Like the other strings, kvsztip stores any value as given, including null or empty.
/// </summary>
public string kvsztip {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
public decimal kvalap {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
public decimal kvado {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
public int szorzo {[MethodImpl(MethodImplOptions.NoInlining)]
    get;[MethodImpl(MethodImplOptions.NoInlining)]
    set;}
/// <summary>
/// The constructor sets nothing, so a new instance reports DateTime.MinValue for kvtdat and
/// kvszkidat.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]
public bevallas65MertekesitesK() {
}}
