/*
 * Components report the base class Type they are registered under.
 */
using System;

public interface IRegisteredComponent
{
	Type GetRegisteredComponentBaseClassType();
}
