/*
 * Swaps a character's body and arm sprites between a default outfit and a ball outfit with a mask.
 * It also drives the character's Animator between talking and idle states. SetRenderers holds the
 * three renderers and copies one SetSprites set onto them.
 */
using UnityEngine;

[System.Serializable]
public struct SetRenderers
{
    public SpriteRenderer bodyRend, armLRend, armRRend;

    public void SetNewClothes (SetSprites clothes)
	{
        bodyRend.sprite = clothes.bodySprite;
        armLRend.sprite = clothes.armLSprite;
        armRRend.sprite = clothes.armRSprite;
    }
}
public class CharacterScript : MonoBehaviour
{
	[HideInInspector] public int defaultLipsId;
	public SetRenderers clothesRends;
    public SetSprites defaultClothes;
    public SetSprites ballClothes;
    public GameObject mask;

    

    Animator charAnimator;

    // Use this for initialization
    void Awake ()
    {
        // Find the animator
        if (charAnimator == null)
        {
            // Stays null if the object has no Animator, and StartTalking and StopTalking then do
            // nothing.
            charAnimator = GetComponent<Animator>();
        }
    }
    

    public void EquipDefaultClothes()
    {
        mask.SetActive(false);
        clothesRends.SetNewClothes(defaultClothes);
    }

    public void EqupAltClothes()
    {
        clothesRends.SetNewClothes(ballClothes);
        mask.SetActive(true);
    }

	public void StartTalking(string state)
	{
		if (charAnimator != null)
		{
			charAnimator.SetBool("isTalking", true);
			charAnimator.Play(state);
		}
	}

	public void StopTalking(string state)
	{
		if (state != "THINKING")
		{
		    if (gameObject.activeSelf && charAnimator != null)
		    {
		        charAnimator.SetBool("isTalking", false);
		        // The idle clip name is the state with IDDLE in front, so state "X" plays
		        // "IDDLEX"; a THINKING state never gets here.
		        charAnimator.Play("IDDLE" + state); 
		    }
		}
	}
}
