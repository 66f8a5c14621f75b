/*
 * Declares what an input device must provide: connection checks and setup, saving, reading and
 * resetting button bindings, a per-frame Update, and true-or-false queries for each button of two
 * players, plus a delegate that reports whether a named product was purchased.
 */
using UnityEngine;

public interface IInputDevice
{
	bool bIsConnected();
	void Initialize();

	void SaveMappingsToFile();

	bool DeviceBindingUsesDefault( bool bPlayer1, InputDefines.ButtonMappingButtons Button );
	string GetCurrentBinding( bool bPlayer1, InputDefines.ButtonMappingButtons Button );
	void ResetBindingsToDefault();

	void Update();

	bool IsActive( int PlayerIndex );

	bool P1Up();
	bool P1Down();
	bool P1Left();
	bool P1LeftHold();
	bool P1Right();
	bool P1RightHold();
	bool P1A();
	bool P1B();
	bool P1Start();
	bool P1Shift();
	bool P1Pause();
	bool P1Any();

	// Player 2
	bool P2Up();
	bool P2Down();
	bool P2Left();
	bool P2LeftHold();
	bool P2Right();
	bool P2RightHold();
	bool P2A();
	bool P2B();
	bool P2Start();
	bool P2Shift();
	bool P2Pause();
	bool P2Any();

};

public delegate void ProductPurchaseStateChangeDel( bool bProductPurchased, string Product );

//End of File
