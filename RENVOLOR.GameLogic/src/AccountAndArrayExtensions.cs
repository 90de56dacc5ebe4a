using System;
using System.Buffers;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic;

public static class AccountExtensions
{
	/// <summary>
	/// Получает итоговое значение атрибута аккаунта.
	/// </summary>
	/// <param name="account">Аккаунт.</param>
	/// <param name="attribute">Атрибут, представленный в виде <see cref="T:RENVOLOR.AttributeSystem.AttributeDefinition" />.</param>
	/// <param name="utcNow">Текущее время в виде <see cref="T:System.DateTime" /> в формате UTC.</param>
	public static float GetAccountAttributeValue(this Account account, AttributeDefinition attribute, DateTime utcNow)
	{
		// Missing attribute lists count as empty, so an account with no entries totals 0. Entries
		// that share a definition add up, so 5 and 3 give 8.
		float num = (from c in account.Attributes ?? new List<StatAttribute>()
			where c.Definition == attribute
			select c.Value).Sum();
		// Only grants valid at utcNow are added. A base of 8, a valid grant of 2 and an expired
		// grant of 4 give 10.
		return num + ((from c in account.AttributeGrants ?? new List<AccountAttributeGrant>()
			where c.Attribute == attribute && c.IsValidAt(utcNow)
			select c.Value).Sum());
	}

	/// <summary>
	/// Получает первый атрибут аккаунта, требование к значению которого не выполнено.
	/// </summary>
	/// <param name="account">Аккаунт.</param>
	/// <param name="requirements">Требования.</param>
	/// <param name="utcNow">Текущее время аккаунта в формате UTC.</param>
	/// <returns>Первое требование к значению атрибута, не выполненное аккаунтом, либо <see langword="null" />, если все требования выполнены.</returns>
	public static AttributeRequirement? GetFirstUnfulfilledRequirement(this Account account, IEnumerable<AttributeRequirement>? requirements, DateTime utcNow)
	{
		// With no requirement list there is nothing to check, so the account counts as meeting all
		// of them.
		if (requirements == null)
		{
			return null;
		}
		return requirements.FirstOrDefault(delegate(AttributeRequirement c)
		{
			AttributeDefinition attribute = c.Attribute;
			// A requirement with no attribute is never reported. Reaching exactly MinimumValue
			// meets the requirement.
			return attribute != null && account.GetAccountAttributeValue(attribute, utcNow) < c.MinimumValue;
		});
	}
}
public static class ArrayExtensions
{
	/// <summary>
	/// Очищает массив, заполняя его значениями по умолчанию.
	/// </summary>
	public static void ClearToDefaults<T>(this T[] array)
	{
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = default(T);
		}
	}

	/// <summary>
	/// Очищает двумерный массив, заполняя его значениями по умолчанию.
	/// </summary>
	public static void ClearToDefaults<T>(this T[,] array)
	{
		// Each dimension is walked separately, so a 3x4 array resets all 12 cells.
		for (int i = 0; i < array.GetLength(0); i++)
		{
			for (int j = 0; j < array.GetLength(1); j++)
			{
				array[i, j] = default(T);
			}
		}
	}
}
