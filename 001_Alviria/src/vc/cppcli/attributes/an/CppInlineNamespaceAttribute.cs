/*
 * Assembly attribute that may be applied several times; its constructor discards the namespace
 * name.
 */
using System;

namespace vc.cppcli.attributes.an;

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
internal class CppInlineNamespaceAttribute : Attribute
{
	public CppInlineNamespaceAttribute(string namespaceName)
	{
	}
}
