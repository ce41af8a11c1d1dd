/*
 * Companion bit flags combinable under [Flags]; no member holds 0x20, and Dealer is 0x40.
 */
using System;

[Flags]
public enum CompanionType
{
	None = 0,
	Ariadne = 1,
	Estrella = 2,
	Malaclypse = 4,
	Colbjorn = 8,
	Oswin = 0x10,
	Dealer = 0x40
}
