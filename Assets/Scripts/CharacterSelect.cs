/*
 * Character carousel. OnEnable restores the last chosen character and slides it and its name in
 * from opposite screen edges. Right slides the current pair out, moves to the next index and
 * checks purchase flags to see whether it is unlocked. For a locked character it shows the store
 * prompt with a count of locked characters and tints the sprite grey. Select applies only an
 * unlocked character, once per enable. DoneAnimating reports when its Flex animation has finished.
 */
using UnityEngine;

public class CharacterSelect : MonoBehaviour
{
	public Settings settings;
	
	public Gentlemen gentlemen;
	public Vector2 offset;
	public GameObject[] Characters;
	public GameObject[] Names;
	public int index;
	public SpriteText[] storeText;
	
	public AudioSource audioSource;
	public AudioClip[] selectSounds;
	
	/// <summary>
	/// Defers the Idle animations to the first Update after enabling.
	/// </summary>
	private bool bLateEnable;
	private bool selected;
	/// <summary>
	/// True while the shown character is locked; it blocks Select and makes the next Right restart
	/// at index 0.
	/// </summary>
	private bool bNotAvailable;
	
	void OnEnable()
	{
		bLateEnable = false;
		selected = false;
		index = GameManager.Inst.lastCharacter;
		
		foreach( GameObject go in Characters )
		{
			// Characters wait past the right edge and names past the left, so each pair enters
			// from opposite sides.
			go.transform.position = new Vector3( Screen.width, go.transform.position.y, go.transform.position.z );
		}
		foreach( GameObject go in Names )
		{
			go.transform.position = new Vector3( -Screen.width, go.transform.position.y, go.transform.position.z );
		}
		iTween.MoveTo( Characters[index], new Vector3( offset.x, Characters[index].transform.position.y, Characters[index].transform.position.z ), 1f );
		iTween.MoveTo( Names[index], new Vector3( 0f, Names[index].transform.position.y, Names[index].transform.position.z ), 1f );
	}
	
	public void Right()
	{
		if( !selected )
		{
			// The outgoing character exits left and its name exits right, the reverse of how they
			// entered.
			iTween.MoveTo( Characters[index], new Vector3( -Screen.width, Characters[index].transform.position.y, Characters[index].transform.position.z ), 1f );
			iTween.MoveTo( Names[index], new Vector3( Screen.width, Names[index].transform.position.y, Names[index].transform.position.z ), 1f );
			
			// Leaving a locked character returns to index 0 and clears the store prompt instead of
			// stepping on; e.g. a locked index 3 goes to 0.
			if( bNotAvailable )
			{
				index = 0;
				bNotAvailable = false;
				settings.SetStoreButton(false);
				storeText[0].gameObject.SetActive(false);
			}
			else
				index++;
			
			if( index > Characters.Length - 1 )
				index = 0;
			
			// Locked by default. Indices 0 and 1 are always free, and 2–12 unlock with their own
			// flag, their pack flag or the backer flag. Any index above 12 stays locked.
			bNotAvailable = true;
			switch( index )
			{
			case 0:
			case 1:
				bNotAvailable = false;
				break;
			case 2:
				if( GameManager.Inst.plzSupportUs_Gunn || GameManager.Inst.plzSupportUs_GentsPack || GameManager.Inst.plzSupportUs_KickstarterBacker )
					bNotAvailable = false;
				break;
			case 3:
				if( GameManager.Inst.plzSupportUs_Penny || GameManager.Inst.plzSupportUs_GentsPack || GameManager.Inst.plzSupportUs_KickstarterBacker )
					bNotAvailable = false;
				break;
			case 4:
				if( GameManager.Inst.plzSupportUs_Clements || GameManager.Inst.plzSupportUs_GentsPack || GameManager.Inst.plzSupportUs_KickstarterBacker )
					bNotAvailable = false;
				break;
			case 5:
				if( GameManager.Inst.plzSupportUs_Watson || GameManager.Inst.plzSupportUs_AnimalPack || GameManager.Inst.plzSupportUs_KickstarterBacker )
					bNotAvailable = false;
				break;
			case 6:
				if( GameManager.Inst.plzSupportUs_Octodad || GameManager.Inst.plzSupportUs_AnimalPack || GameManager.Inst.plzSupportUs_KickstarterBacker )
					bNotAvailable = false;
				break;
			case 7:
				if( GameManager.Inst.plzSupportUs_Rami || GameManager.Inst.plzSupportUs_AnimalPack || GameManager.Inst.plzSupportUs_KickstarterBacker )
					bNotAvailable = false;
				break;
			case 8:
				if( GameManager.Inst.plzSupportUs_Dave || GameManager.Inst.plzSupportUs_KingPack || GameManager.Inst.plzSupportUs_KickstarterBacker )
					bNotAvailable = false;
				break;
			case 9:
				if( GameManager.Inst.plzSupportUs_Alex || GameManager.Inst.plzSupportUs_KingPack || GameManager.Inst.plzSupportUs_KickstarterBacker )
					bNotAvailable = false;
				break;
			case 10:
				if( GameManager.Inst.plzSupportUs_Ben || GameManager.Inst.plzSupportUs_KingPack || GameManager.Inst.plzSupportUs_KickstarterBacker )
					bNotAvailable = false;
				break;
			case 11:
				if( GameManager.Inst.plzSupportUs_Jason || GameManager.Inst.plzSupportUs_KingPack || GameManager.Inst.plzSupportUs_KickstarterBacker )
					bNotAvailable = false;
				break;
			case 12:
				if( GameManager.Inst.plzSupportUs_Ron || GameManager.Inst.plzSupportUs_KingPack || GameManager.Inst.plzSupportUs_KickstarterBacker )
					bNotAvailable = false;
				break;
			}
			
			if( bNotAvailable )
			{
				settings.SetStoreButton(true);
				
				// Counts locked characters still for sale. For each pack not owned, and only when
				// the backer flag is unset, every member not bought singly is added; with nothing
				// owned that is 3 + 3 + 5 = 11.
				float rest = 0f;
								
				if( !GameManager.Inst.plzSupportUs_GentsPack && !GameManager.Inst.plzSupportUs_KickstarterBacker )
				{
					if( !GameManager.Inst.plzSupportUs_Gunn ) rest++;
					if( !GameManager.Inst.plzSupportUs_Penny ) rest++;
					if( !GameManager.Inst.plzSupportUs_Clements ) rest++;
				}
				if( !GameManager.Inst.plzSupportUs_AnimalPack && !GameManager.Inst.plzSupportUs_KickstarterBacker )
				{
					if( !GameManager.Inst.plzSupportUs_Watson ) rest++;
					if( !GameManager.Inst.plzSupportUs_Octodad ) rest++;
					if( !GameManager.Inst.plzSupportUs_Rami ) rest++;
				}
				if( !GameManager.Inst.plzSupportUs_KingPack && !GameManager.Inst.plzSupportUs_KickstarterBacker )
				{
					if( !GameManager.Inst.plzSupportUs_Dave ) rest++;
					if( !GameManager.Inst.plzSupportUs_Alex ) rest++;
					if( !GameManager.Inst.plzSupportUs_Ben ) rest++;
					if( !GameManager.Inst.plzSupportUs_Jason ) rest++;
					if( !GameManager.Inst.plzSupportUs_Ron ) rest++;
				}
				
				// All five texts get the same message; only the first is toggled here, and it is
				// switched off again when leaving a locked character.
				storeText[0].gameObject.SetActive(true);
				storeText[0].Text = rest + " new characters available from the store.";
				storeText[1].Text = rest + " new characters available from the store.";	
				storeText[2].Text = rest + " new characters available from the store.";	
				storeText[3].Text = rest + " new characters available from the store.";	
				storeText[4].Text = rest + " new characters available from the store.";	
				
				// Locked characters are tinted grey; unlocked ones are reset to white.
				foreach( PackedSprite ps in Characters[index].GetComponentsInChildren<PackedSprite>() )
				{
					ps.Color = Color.grey;
				}
			}
			else
			{
				foreach( PackedSprite ps in Characters[index].GetComponentsInChildren<PackedSprite>() )
				{
					ps.Color = Color.white;
				}
			}
			
			// Snaps the incoming pair off-screen before tweening, so they always enter from the
			// edges.
			Characters[index].transform.position = new Vector3( Screen.width, Characters[index].transform.position.y, Characters[index].transform.position.z );
			Names[index].transform.position = new Vector3( -Screen.width, Names[index].transform.position.y, Names[index].transform.position.z );
			iTween.MoveTo( Characters[index], new Vector3( offset.x, Characters[index].transform.position.y, Characters[index].transform.position.z ), 1f );
			iTween.MoveTo( Names[index], new Vector3( 0f, Names[index].transform.position.y, Names[index].transform.position.z ), 1f );
		}
	}
	
	public bool Select()
	{
		// Succeeds once per enable, and only for an unlocked character.
		if( !bNotAvailable && !selected )
		{
			DrinkMultiplayerManager.SetLocalPlayerEquipment( index );
			// The cast maps index N to eCharacter value N, so Characters must follow the enum
			// order; selectSounds is indexed the same way.
			gentlemen.character = (eCharacter)index;
			selected = true;
			if( Characters[index].GetComponent<SuperSprite>() )
				Characters[index].GetComponent<SuperSprite>().PlayAnim( "Flex" );
			audioSource.PlayOneShot( selectSounds[index]);

			return true;
		}
		return false;
	}

	void Update()
	{
		if( !bLateEnable )
		{
			bLateEnable = true;
			
			foreach( GameObject go in Characters )
			{
				SuperSprite ss = go.GetComponent<SuperSprite>();
				if( ss != null )
					ss.PlayAnim("Idle");
			}
		}
	}
	
	/// <summary>
	/// True when there is no SuperSprite; otherwise true only after selection, once the Flex
	/// animation has stopped.
	/// </summary>
	public bool DoneAnimating{ get{ if( Characters[index].GetComponent<SuperSprite>() ) return (selected && !Characters[index].GetComponent<SuperSprite>().IsAnimating()); else return true;} }
}
