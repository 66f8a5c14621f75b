/*
 * Tracks which hats the player has earned and draws hat sprites from two sprite sheets. HatInfo
 * holds one hat's data, and its hatProgress setter carries any excess over requiredHats on to the
 * next hat through FindNextUnavailable, which also sets GameManager.Inst.earningHat. HatCollection
 * is a singleton set in Awake. Increment adds collected hats to whichever hat earningHat names.
 * Available and CheckBought check a hat against DLC ownership flags and the levelChallenges
 * strings, and SetCurFrame moves a sprite between the two sheets at spilloverAnimFrame.
 */
using UnityEngine;


[System.Serializable]
public class HatInfo
{
	public string 	hatName;
	public eHat 	hatType;
	public float	hatBaseXOffset;
	public float 	hatXOffset;
	public float	hatAngle;
	public int		animFrame;
	public float 	hatScale = 1;
	
	public int		DLCPack;
	public int		requiredHats;
	
	public bool		bLevelLocked;
	public eLevel	levelUnlock;
	public int		levelUnlockDifficulty;
	
	private int	_hatProgress;
	
	/// <summary>
	/// Writes can cascade, because the carried excess goes back through this setter on another hat.
	/// </summary>
	public int hatProgress
	{ 
		get { return _hatProgress; }
		set
		{
			// A write is dropped entirely before the first game has been played, and for
			// level-locked hats, which unlock through levelChallenges instead.
			if ( !GameManager.Inst.playedOnce || bLevelLocked )
			{
				return;
			}
			
			// This hat is capped before the excess is handed to FindNextUnavailable, so the search
			// passes over it, e.g. requiredHats 10 with a value of 13 stores 10 and passes on 3.
			if ( value > requiredHats )
			{
				this._hatProgress = requiredHats;
				// If the value given made the progress for the hat higher than it is required, then add the extra hats to the next hat.
				HatCollection.Instance.FindNextUnavailable( value - requiredHats );
				// This runs after the excess has been passed on, so earningHat already names the
				// next hat by the time Unlock is called.
				GameManager.Inst.Unlock( this );
			}
			else
			{
				this._hatProgress = value;
			}
		}
	}
}

public class HatCollection : MonoBehaviour
{
	/// <summary>
	/// mainSprites and mainButtons hold two templates each: index 0 for frames below
	/// spilloverAnimFrame and index 1 for the rest.
	/// </summary>
	[System.Serializable]
	public class HatSprite
	{
		public PackedSprite[] mainSprites;
		public UIButton[] mainButtons;
		public PackedSprite[] whiteHatSprites;
		public PackedSprite[] blackHatSprites;
		public UIButton[] blackHatButtons;
		public int spilloverAnimFrame;
		
		public Material blackHatMaterial1;
		public Material blackHatMaterial2;
		
		/// <summary>
		/// Every white and black copy starts from template 0. Black copies keep their own color and
		/// take blackHatMaterial1, the same material SetCurFrame gives black hats on frames below
		/// the spillover.
		/// </summary>
		public void PopulateHatSprites()
		{
			foreach( PackedSprite s in whiteHatSprites )
			{
				s.CopyAll( mainSprites[0] );
			}
			foreach( PackedSprite s in blackHatSprites )
			{
				// save off the color because it might be black and that blows
				Color newColor = s.Color;
				s.CopyAll( mainSprites[0] );
				s.Color = newColor;
				s.renderer.material = blackHatMaterial1;
			}
			foreach( UIButton b in blackHatButtons )
			{
				// save off the color because it might be black and that blows
				Color newColor = b.Color;
				b.CopyAll( mainSprites[0] );
				b.Color = newColor;
				b.renderer.material = blackHatMaterial1;
			}
		}
	}
	
	/// <summary>
	/// This is set only in Awake, so Instance and the static SetCurFrame need this component to
	/// have woken first; a later instance replaces it.
	/// </summary>
	private static HatCollection _inst;
	public HatSprite hatSprite;
	public HatInfo[] hatInfo;

	public static HatCollection Instance
	{
		get { return _inst; }
	}

	void Awake()
	{
		_inst = this;
		hatSprite.PopulateHatSprites();
	}
	
	/// <summary>
	/// A level-locked hat counts when its level's challenge string has "1" at
	/// levelUnlockDifficulty; for example, "010" with difficulty 1 counts. Any other hat counts
	/// once its progress reaches requiredHats.
	/// </summary>
	public int AvailableHats()
	{
		int numAvailable = 0;
		foreach( HatInfo h in hatInfo )
		{
			if ( h.bLevelLocked && GameManager.Inst.levelChallenges[(int)h.levelUnlock].Substring(h.levelUnlockDifficulty, 1) == "1" )
			{
				++numAvailable;
			}
			else if ( h.hatProgress >= h.requiredHats )
			{
				++numAvailable;
			}
		}
		
		return numAvailable;
	}

	/// <summary>
	/// The DLC checks only apply to slots with requiredHats 0. After them, a level lock alone
	/// decides the result, and only unlocked hats are judged by progress.
	/// </summary>
	public bool Available( eHat inHat )
	{
		HatInfo	hat = FindHat( inHat );
		bool atHatLimit = ( hat.hatProgress >= hat.requiredHats );
		
		// if this is an empty DLC slot, or a DLC slot that isn't owned
		if ( hat.DLCPack == 1 && !GameManager.Inst.plzSupportUs_GentsHats && !GameManager.Inst.plzSupportUs_GentsPack && !GameManager.Inst.plzSupportUs_KickstarterBacker && hat.requiredHats == 0)
			return false;
		if ( hat.DLCPack == 2 && !GameManager.Inst.plzSupportUs_AnimalHats && !GameManager.Inst.plzSupportUs_AnimalPack && !GameManager.Inst.plzSupportUs_KickstarterBacker && hat.requiredHats == 0)
			return false;
		if ( hat.DLCPack == 3 && !GameManager.Inst.plzSupportUs_KingHats && !GameManager.Inst.plzSupportUs_KingPack && !GameManager.Inst.plzSupportUs_KickstarterBacker && hat.requiredHats == 0)
			return false;

		if ( hat.bLevelLocked )
		{
			if ( GameManager.Inst.levelChallenges[(int)hat.levelUnlock].Substring(hat.levelUnlockDifficulty, 1) == "1" )
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		return atHatLimit;
	}
	
	/// <summary>
	/// Pack numbers 1 to 3 each accept their own two flags or the backer flag. Any other nonzero
	/// pack with requiredHats 0 returns false.
	/// </summary>
	public bool CheckBought( eHat inHat )
	{
		HatInfo	hat = FindHat( inHat );

		// return true if this isn't a DLC hat
		if ( hat.DLCPack == 0 || hat.requiredHats != 0 )
			return true;
		
		if ( hat.DLCPack == 1 )
		{
			if ( GameManager.Inst.plzSupportUs_GentsHats || GameManager.Inst.plzSupportUs_GentsPack || GameManager.Inst.plzSupportUs_KickstarterBacker )
				return true;
		}
		if ( hat.DLCPack == 2 )
		{
			if ( GameManager.Inst.plzSupportUs_AnimalHats || GameManager.Inst.plzSupportUs_AnimalPack || GameManager.Inst.plzSupportUs_KickstarterBacker )
				return true;
		}
		if ( hat.DLCPack == 3 )
		{
			if ( GameManager.Inst.plzSupportUs_KingHats || GameManager.Inst.plzSupportUs_KingPack || GameManager.Inst.plzSupportUs_KickstarterBacker )
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Level-locked and DLC hats are checked too. An empty array returns true.
	/// </summary>
	public bool AllEarned()
	{
		foreach( HatInfo inHat in hatInfo )
		{
			if ( inHat.hatProgress < inHat.requiredHats )
			{
				return false;
			}
		}
		
		return true;
	}
	
	public int RequiredHats()
	{
		return RequiredHats( (eHat)GameManager.Inst.earningHat );
	}
	
	/// <summary>
	/// The result drops to zero or below once a hat is earned. A hat missing from the list gives
	/// null from FindHat, and this line then throws.
	/// </summary>
	public int RequiredHats( eHat inHat )
	{
		HatInfo	hat = FindHat( inHat );
		return ( hat.requiredHats - hat.hatProgress );
	}
	
	public int RequiredHats( HatInfo tempHat )
	{
		return tempHat.requiredHats - tempHat.hatProgress;
	}
	
	/// <summary>
	/// Returns the first match in array order. When nothing matches it logs an error and returns
	/// null.
	/// </summary>
	public HatInfo FindHat( eHat inHat )
	{
		foreach ( HatInfo hat in hatInfo )
		{
			if ( hat.hatType == inHat )
			{
				return hat;
			}
		}
		
		Debug.LogError( "Could not find the hat: " + inHat );
		return null;
	}
	
	public HatInfo FindHat( eLevel level, int diff )
	{
		foreach( HatInfo hat in hatInfo )
		{
			if ( hat.bLevelLocked && hat.levelUnlock == level && hat.levelUnlockDifficulty == diff )
			{
				return hat;
			}
		}

		Debug.LogError( "Could not find the hat for: " + level + " difficulty " + diff );
		return null;
	}

	/// <summary>
	/// Nothing changes if the current hat is last or is not in the array.
	/// </summary>
	public void NextHat()
	{
		for ( int i=0; i<hatInfo.Length; ++i )
		{
			if ( hatInfo[i] == GameManager.Inst.currentHatInfo )
			{
				if ( i != hatInfo.Length - 1 )
				{
				
					GameManager.Inst.currentHatInfo = hatInfo[i+1];
					break;
				}
			}
		}
	}
	
	public void PrevHat()
	{
		for ( int i=0; i<hatInfo.Length; ++i )
		{
			if ( hatInfo[i] == GameManager.Inst.currentHatInfo )
			{
				if ( i != 0 )
				{
				
					GameManager.Inst.currentHatInfo = hatInfo[i-1];
					break;
				}
			}
		}
	}
	
	public void Increment()
	{
		Increment( 1 );
	}
	
	/// <summary>
	/// The game total counts every hat, even when no hat is being earned (earningHat is -1).
	/// </summary>
	public void Increment( int num )
	{
		GameManager.Inst.collectedHatsThisGame += num;
		if ( GameManager.Inst.earningHat == -1 )
		{
			return;
		}

		HatInfo	hat = FindHat( (eHat)GameManager.Inst.earningHat );
		hat.hatProgress += num;
	}
	
	/// <summary>
	/// Array order decides which hat is earned next: the first hat that is neither earned nor
	/// level-locked gets the hats and becomes earningHat.
	/// </summary>
	public void FindNextUnavailable( int num )
	{
		foreach( HatInfo hat in hatInfo )
		{
			if ( hat.hatProgress < hat.requiredHats && !hat.bLevelLocked )
			{
				GameManager.Inst.earningHat = (int)hat.hatType;
				hat.hatProgress += num;
				return;
			}
		}
		
		GameManager.Inst.earningHat = -1;
	}
	
	/// <summary>
	/// Frames at or above spilloverAnimFrame come from the second sheet and are offset by it. For
	/// example, with a spillover of 20, frame 23 uses template 1 at frame 3 and, for a black hat,
	/// blackHatMaterial2.
	/// </summary>
	public static void SetCurFrame( GameObject go, int frame )
	{
		AutoSpriteBase goToggle = go.GetComponent<AutoSpriteBase>();
		
		// Determine if this hat uses the spillover sprite anim or the main one
		int sprite = frame < _inst.hatSprite.spilloverAnimFrame ? 0 : 1;
		
		Color currentColor = goToggle.Color;
		// This must be read before CopyAll runs, because the black test goes by the current
		// material's name.
		bool blackHat = goToggle.GetComponent<Renderer>().material.name.Contains( "Black" );
		if( goToggle.GetComponent<PackedSprite>() )
		{
			goToggle.GetComponent<PackedSprite>().CopyAll( _inst.hatSprite.mainSprites[sprite] );
		}
		else if( goToggle.GetComponent<UIButton>() )
		{
			// Preserve the method to invoke
			string copyMethodToInvoke = goToggle.GetComponent<UIButton>().methodToInvoke;
			goToggle.GetComponent<UIButton>().CopyAll( _inst.hatSprite.mainButtons[sprite] );
			goToggle.GetComponent<UIButton>().methodToInvoke = copyMethodToInvoke;
		}
		
		// The animation is reset and the saved color restored before the frame is set.
		goToggle.PlayAnim( 0 );
		goToggle.Color = currentColor;

		if ( frame < _inst.hatSprite.spilloverAnimFrame )
		{
			goToggle.SetCurFrame( frame );
			
			if ( blackHat )
			{
				goToggle.GetComponent<Renderer>().material = _inst.hatSprite.blackHatMaterial1;
			}
		}
		else
		{
			goToggle.SetCurFrame( frame - _inst.hatSprite.spilloverAnimFrame );
				
			if ( blackHat )
			{
				goToggle.GetComponent<Renderer>().material = _inst.hatSprite.blackHatMaterial2;
			}			
		}
	}
	
}
