/*
 * Tags classes or fields with an optional Note and a Count.
 */
using System;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
public class IsTestedAttribute : Attribute
{
	public string Note;
	public int Count;

	public IsTestedAttribute() {
	}

	public IsTestedAttribute(string note) {
		Note = note;
	}
}
