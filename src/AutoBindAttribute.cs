global using BindRange = AutoBindAttribute.BindRange;

using System;

/// <summary>
/// Marks a field of a UI controller to be bound, when the prefab is imported (OnValidate), to the
/// object at path (default: the field's name) below the controller.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class AutoBindAttribute : Attribute
{
	/// <summary>
	/// The active state given to the bound object at binding; NotInit (the default) leaves it.
	/// </summary>
	public enum InitState
	{
		Active,
		Inactive,
		NotInit,
	}

	/// <summary>
	/// InChildren: path relative to the controller. InSamePrefab: relative to the controller, else
	/// to any object of the same prefab. InProject: path of another prefab, loaded as an asset.
	/// </summary>
	public enum BindRange
	{
		InChildren,
		InSamePrefab,
		InProject,
	}

	/// <summary>
	/// required false: a missing object is left null without an error.
	/// </summary>
	public AutoBindAttribute(string path = null, InitState initState = InitState.NotInit, bool required = true)
	{
		this.path = path;
		this.initState = initState;
		this.required = required;
	}

	public AutoBindAttribute(string path, BindRange bindRange)
	{
		this.path = path;
		this.bindRange = bindRange;
		required = true;
	}

	public string path { get; private set; }

	public InitState initState { get; private set; }

	public bool required { get; private set; }

	public BindRange bindRange { get; private set; }
}
