/*
 * Reflection data for one member: its MemberInfo, its Type, and whether it is a field.
 */
using System;
using System.Reflection;

internal struct PropertyMetadata
{
	public MemberInfo Info;

	public bool IsField;

	public Type Type;
}
