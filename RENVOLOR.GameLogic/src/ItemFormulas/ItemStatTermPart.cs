/*
 * Holds one part of an item stat term as an immutable value with field-by-field equality, and
 * turns a value and a drop level into an int through Compute. ResolvedItemStatProfile builds one
 * part for the excellent side and one for the ancient side from a profile's terms for an
 * attribute. The struct keeps no shared state, so Compute can be called any number of times, in
 * any order.
 */
namespace RENVOLOR.GameLogic.ItemFormulas;

using System;
using System.Text;
using RENVOLOR.DataModel.Configuration.Items;

/// <summary>One stat term part: <c>(Level * Times) / DropLevel + Add, /DropLevel bonus</c>.</summary>
public readonly struct ItemStatTermPart : IEquatable<ItemStatTermPart>
{
	public ItemStatTermPart(ItemStatTermState State, int Times, int Add, int DropLevelDivisor, bool AfterLevelBonus)
	{
		this.State = State;
		this.Times = Times;
		this.Add = Add;
		this.DropLevelDivisor = DropLevelDivisor;
		this.AfterLevelBonus = AfterLevelBonus;
	}

	public ItemStatTermState State { get; init; }

	public int Times { get; init; }

	public int Add { get; init; }

	public int DropLevelDivisor { get; init; }

	public bool AfterLevelBonus { get; init; }

	/// <summary>Whether this part is enabled.</summary>
	public bool HasValues => State == ItemStatTermState.Enabled;

	public static bool operator !=(ItemStatTermPart left, ItemStatTermPart right)
	{
		return !(left == right);
	}

	public static bool operator ==(ItemStatTermPart left, ItemStatTermPart right)
	{
		return left.Equals(right);
	}

	/// <summary>Computes the part value, clamped to the <see cref="int"/> range.</summary>
	public int Compute(long value, int dropLevel)
	{
		// value * times can exceed the 64-bit range, so the calculation is done in 128-bit arithmetic.
		Int128 total = this.Times == 0 || dropLevel <= 0 ? 0 : ((Int128)value) * this.Times / dropLevel;
		// Add is applied even when the scaled term was skipped, so Times 0 or a dropLevel of 0 or
		// less still yields Add.
		total += this.Add;

		// A zero divisor skips the bonus instead of dividing by zero. The bonus uses the raw
		// dropLevel, so it is added even when the scaled term was skipped. Example: value 10,
		// Times 3, dropLevel 4, Add 2 and divisor 2 give 30 / 4 = 7, then 9, then 11.
		if (this.DropLevelDivisor != 0)
		{
			total += dropLevel / this.DropLevelDivisor;
		}

		// The Int128 sum can exceed the int range, so it is clamped to saturate at int.MinValue or
		// int.MaxValue rather than wrap.
		return (int)Int128.Clamp(total, int.MinValue, int.MaxValue);
	}

	public override string ToString()
	{
		var builder = new StringBuilder();
		builder.Append("ItemStatTermPart");
		builder.Append(" { ");
		if (this.PrintMembers(builder))
		{
			builder.Append(' ');
		}

		builder.Append('}');
		return builder.ToString();
	}

	/// <summary>
	/// Combines the same five fields that Equals compares, so equal parts always hash equally.
	/// </summary>
	public override int GetHashCode()
	{
		unchecked
		{
			int hash = this.State.GetHashCode();
			hash = (hash * -1521134295) + this.Times.GetHashCode();
			hash = (hash * -1521134295) + this.Add.GetHashCode();
			hash = (hash * -1521134295) + this.DropLevelDivisor.GetHashCode();
			return (hash * -1521134295) + this.AfterLevelBonus.GetHashCode();
		}
	}

	public override bool Equals(object? obj)
	{
		return obj is ItemStatTermPart other && this.Equals(other);
	}

	/// <summary>
	/// HasValues is derived from State, so comparing the five stored fields covers it.
	/// </summary>
	public bool Equals(ItemStatTermPart other)
	{
		return this.State == other.State
			&& this.Times == other.Times
			&& this.Add == other.Add
			&& this.DropLevelDivisor == other.DropLevelDivisor
			&& this.AfterLevelBonus == other.AfterLevelBonus;
	}

	public void Deconstruct(out ItemStatTermState State, out int Times, out int Add, out int DropLevelDivisor, out bool AfterLevelBonus)
	{
		State = this.State;
		Times = this.Times;
		Add = this.Add;
		DropLevelDivisor = this.DropLevelDivisor;
		AfterLevelBonus = this.AfterLevelBonus;
	}

	/// <summary>
	/// Returns true so that ToString adds a space before the closing brace. The derived HasValues
	/// is printed as well.
	/// </summary>
	private bool PrintMembers(StringBuilder builder)
	{
		builder.Append("State = ");
		builder.Append(this.State.ToString());
		builder.Append(", Times = ");
		builder.Append(this.Times.ToString());
		builder.Append(", Add = ");
		builder.Append(this.Add.ToString());
		builder.Append(", DropLevelDivisor = ");
		builder.Append(this.DropLevelDivisor.ToString());
		builder.Append(", AfterLevelBonus = ");
		builder.Append(this.AfterLevelBonus.ToString());
		builder.Append(", HasValues = ");
		builder.Append(this.HasValues.ToString());
		return true;
	}
}
