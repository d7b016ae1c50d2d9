// Stand-in for Vexe's inspector attributes (Show, Category, DefineCategory, AnimVar); they only mark members for the editor.
using System;

namespace Vexe.Runtime.Types
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
	public class ShowAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
	public class CategoryAttribute : Attribute
	{
		public readonly string name;

		public CategoryAttribute(string name)
		{
			this.name = name;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class DefineCategoryAttribute : Attribute
	{
		public readonly string name;

		public DefineCategoryAttribute(string name)
		{
			this.name = name;
		}
	}

	// Marks a string field that names an Animator parameter.
	[AttributeUsage(AttributeTargets.Field)]
	public class AnimVarAttribute : Attribute
	{
	}
}
