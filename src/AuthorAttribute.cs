/*
 * Tags classes only, with a required name and an optional Version.
 */
using System;

[AttributeUsage(AttributeTargets.Class)]
public class AuthorAttribute : Attribute
{
	public string Name;
	public int Version;

	public AuthorAttribute(string name) {
		Name = name;
	}
}
