using System;

// Names the Resources prefab a Singleton is instantiated from when none exists yet.
[AttributeUsage(AttributeTargets.Class)]
public class PrefabAttribute : Attribute {
	public readonly string Name;

	public PrefabAttribute(string name) {
		this.Name = name;
	}
}
