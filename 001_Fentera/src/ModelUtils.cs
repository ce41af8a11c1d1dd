using UnityEngine;

/// <summary>
/// Finds the model that shows a component: the model of its owner, or the closest model above it,
/// or the first model below it.
/// </summary>
public static class ModelUtils
{
	public static Model GetModel<T>(T a_component) where T : Component
	{
		if (a_component == null)
		{
			return null;
		}

		IModelOwner owner = a_component as IModelOwner;
		if (owner != null && owner.Model != null)
		{
			return owner.Model;
		}

		return GetModel(a_component.transform);
	}

	public static Model GetModel(Transform a_transform)
	{
		if (a_transform == null)
		{
			return null;
		}

		for (Transform current = a_transform; current != null; current = current.parent)
		{
			IModelOwner owner = current.GetComponent<IModelOwner>();
			if (owner != null && owner.Model != null)
			{
				return owner.Model;
			}

			Model model = current.GetComponent<Model>();
			if (model != null)
			{
				return model;
			}
		}

		return a_transform.GetComponentInChildren<Model>();
	}
}
