/*
 * Plain class, not a component, that ties a health bar UI object to one character. Setup colours
 * the fill from the character's faction and subscribes to the character's health and death events;
 * Destroy unsubscribes and hides the bar. Set shows the current health ratio only while the player
 * is in Action mode, and SetPosition places the bar at the character's screen position plus
 * healthbarOffset.
 */
using UnityEngine;
using UnityEngine.UI;

public class Healthbar {
	public GameObject gameObject;
	public Character character;
	
	private Image image;
	private Image filler;
	private Color color;
	private RectTransform rect;

	public Healthbar(Character character, GameObject gameObject)
	{
		this.gameObject = gameObject;
		// With no character, Setup has to be called before Set or SetPosition.
		if (character)
			Setup(character);
	}
    
	public void Setup( Character character, string gameObjectName = "") {
		this.character = character;
		gameObject.name = gameObjectName;
        
		image = gameObject.GetComponent<Image>();
		rect = gameObject.GetComponent<RectTransform>();
        
		// The fill image has to be the second child, index 1, of the bar object.
		filler = gameObject.transform.GetChild(1).gameObject.GetComponent<Image>();
		filler.color = character.faction.healthBarColor;
		character.HealthChanged += SetFill;
		character.Died += Destroy;
		filler.fillAmount = 1f;
	}
    
	public void Hide()
	{
		if (gameObject != null)
			gameObject.SetActive(false);
	}
    
	public void Show() {
		// Bars stay hidden for persons with infinite health, innocent or hideHealthbar set, even
		// in Action mode.
		if (character != null && !character.person.infiniteHealth && !character.person.innocent && !character.person.hideHealthbar)
			gameObject.SetActive(true);
	}
    
	public void Destroy() {
		// Only the first call unsubscribes; after the character is cleared, later calls return at
		// once.
		if (!character)
			return;
		character.HealthChanged -= SetFill;
		character.Died -= Destroy;
		character = null;
		Hide();
	}
    
	
	public void Set() {
			
		Character player = Character.GetPlayer();
		if(player != null) {
			Mode gameMode = player.CurrentMode;
			if(gameMode == Mode.Action) {
				// Example: 30 of 120 health gives a fill of 0.25; the float cast keeps the ratio
				// fractional.
				SetFill((float)character.CurrentHealth / character.person.maxHealth);
				Show();
			} else {
				Hide();
			}

		}
		else {
			Hide();
		}
	}
    
	public void Clean() {
		SetFill(0.0f);
	}
    
	public void SetPosition() {
		if (!character)
			return;
		Vector3 offset = CharacterSettings.Instance.healthbarOffset;
		// The offset is added in world space before projecting, so it scales with the character's
		// distance from the camera.
		rect.transform.position = UIManager.mainCamera.WorldToScreenPoint(character.transform.position + offset);
	}
	
	public void SetFill(float fill) {
		if (filler != null)
			filler.fillAmount = fill;
	}
}
