/*
 * Shared base for numeric agent modifiers, holding the Operation and Rounding choices that
 * subclasses serialize.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using UnityEngine;

public abstract class ModifyNumberAgentTask<T> : ModifyValueTypeAgentTask<T> where T : Component
{
	public enum Operation
	{
		Set,
		Multiply,
		Add,
		Subtract,
		Min,
		Max,
		AddRatio,
		SubtractRatio
	}
	
	public enum Rounding
	{
		None,
		Floor,
		Ceiling,
		Round
	}
}
