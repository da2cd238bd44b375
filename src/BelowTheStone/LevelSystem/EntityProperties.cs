/*
 * Keeps an entity's property objects in a list serialized by reference. Lookups compare the exact
 * runtime type, so a subclass instance is not found when searching by its base type. The
 * AddProperty overloads add an entry only when none of that exact type exists. CopyData builds a
 * new container from each entry's Clone.
 */
using System;


using UnityEngine;
using System.Collections.Generic;

namespace BelowTheStone.LevelSystem
{
	[System.Serializable]
	public class EntityProperties
	{
		[SerializeField, SerializeReference] List<IEntityProperty> dataList = new List<IEntityProperty>();

		public IEntityProperty GetProperty(System.Type propertyType)
		{
			foreach (IEntityProperty propertyData in dataList)
			{
				if (propertyData.GetType() == propertyType)
				{
					return propertyData;
				}
			}

			return null;
		}

		public T GetProperty<T>() where T : IEntityProperty
		{
			foreach (IEntityProperty propertyData in dataList)
			{
				if (propertyData.GetType() == typeof(T))
				{
					return (T) propertyData;
				}
			}

			return default;
		}

		/// <summary>
		/// Works out the same as AddProperty&lt;T&gt;(): it returns the existing entry or adds a
		/// freshly constructed one.
		/// </summary>
		public T SafeGetProperty<T>() where T : IEntityProperty, new()
		{
			T propertyData = GetProperty<T>();

			propertyData = propertyData == null ? AddProperty<T>() : propertyData;

			return propertyData;
		}

		public T AddProperty<T>() where T : IEntityProperty, new()
		{
			T propertyData = GetProperty<T>();

			if (propertyData == null)
			{
				propertyData = new T();
				dataList.Add(propertyData);
			}

			return propertyData;
		}

		/// <summary>
		/// If an entry of type T already exists, the passed instance is not stored and the existing
		/// one is returned, so callers should use the return value.
		/// </summary>
		public T AddProperty<T>(T property) where T : IEntityProperty
		{
			T propertyData = GetProperty<T>();

			if (propertyData == null)
			{
				propertyData = property;
				dataList.Add(propertyData);
			}

			return propertyData;
		}

		public EntityProperties CopyData()
		{
			EntityProperties entityData = new EntityProperties();
			// The capacity is preset to the source count because exactly that many clones are
			// added.
			entityData.dataList.Capacity = dataList.Count;

			foreach (var data in dataList)
			{
				entityData.dataList.Add(data.Clone());
			}

			return entityData;
		}
	}
}
