/*
 * Faction bit flags from 1 to 0x2000; NONE is 0, and Invalid is -1 with every bit set, so a
 * HasFlag test on Invalid matches every member.
 */
using System;

[Flags]
public enum CreatureType
{
	Empire = 1,
	Corrupted = 2,
	Norse = 4,
	Thieves = 8,
	Player = 0x10,
	Dealer = 0x20,
	Skulls = 0x40,
	NPC = 0x80,
	Ogre = 0x100,
	Satyr = 0x200,
	Mage = 0x400,
	Necromancer = 0x800,
	Wraith = 0x1000,
	Companion = 0x2000,
	NONE = 0,
	Invalid = -1
}
