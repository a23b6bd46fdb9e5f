/*
 * Lets a component report, as a Type, the base class it is registered under.
 */
using System;

public interface IRegisteredComponent
{
	Type GetRegisteredComponentBaseClassType();
}
