/*
 * Checks a community level while the game is in its prepare-for-upload state and shows either an
 * error message or the normal upload text. GameController events toggle two state flags; the time
 * spent in the play state is summed frame by frame and reset each time play starts. The checks are
 * polled every frame. A valid result focuses the upload button and an invalid one unfocuses it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelValidator : MonoBehaviour {
	
	public Text messageText;
	public UploadLevelButton levelUploadButton;
	public GameController gameController;
	public ElementPlacer elementPlacer;
	public LevelManager levelManager;
	public LevelUploader levelUploader;
	public Image messageStatusImage;
	public Color messageStatusNormalColor;
	public Color messageStatusInvalidColor;

	private int minimumLayoutElements = 10;
	private int minimumElements = 1;

	private string uploadNormalString;
	
	private void Start()
	{
		// The text shown at Start is kept, so that it can be shown again once the level passes
		// every check.
		uploadNormalString = messageText.text;
		gameController.OnPlayStateEntered += OnPlayStateEntered;
		gameController.OnPlayStateExited += OnPlayStateExited;
		gameController.OnPrepareForUploadStateEntered += OnPrepareForUploadStateEntered;
		gameController.OnPrepareForUploadStateExited += OnPrepareForUploadStateExited;
	}
	
	private bool isInsidePlayState = false;
	private bool isInPrepareForUploadState = false;
	private float timeTookInPlayState = 0.0f;
	
	private void OnPlayStateEntered()
	{
		isInsidePlayState = true;
		timeTookInPlayState = 0.0f;
	}
	
	private void OnPlayStateExited()
	{
		isInsidePlayState = false;
	}
	
	private void OnPrepareForUploadStateEntered()
	{
		isInPrepareForUploadState = true;
	}
	
	private void OnPrepareForUploadStateExited()
	{
		isInPrepareForUploadState = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (isInsidePlayState)
		{
			timeTookInPlayState += Time.deltaTime;
		}
		
		if (!isInPrepareForUploadState)
		{
			return;
		}
		
		int numSolutionElements = elementPlacer.GetNumSolutionElements();
		// Solution elements count toward the layout total. Example: 6 layout plus 1 solution gives
		// 7, so the message asks for 3 more.
		int numLayoutElements = elementPlacer.GetNumLayoutElements() + numSolutionElements;
		
		// Checks run in order and only the first failing one is shown. The play time check comes
		// first.
		if (timeTookInPlayState < GameConfig.Instance.communityLevelValidationMinimumPlayTime)
		{
			LevelIsInvalid( "Your level is too simple!" );
		}
		else if (numLayoutElements < minimumLayoutElements)
		{
			LevelIsInvalid( "Need at least " + (minimumLayoutElements - numLayoutElements) + " more elements in the level" );
		}
		else if (numSolutionElements == 0)
		{
			LevelIsInvalid( "Click on an element to hide it!" );
		}
		else if (numSolutionElements < minimumElements)
		{
			LevelIsInvalid( "Need to hide at least " + (minimumElements - numSolutionElements) + " more elements" );
		}
		else
		{
			LevelIsValid( uploadNormalString );
		}
		
	}
	
	
	private void LevelIsValid( string message )
	{
		messageStatusImage.color = messageStatusNormalColor;
		levelUploadButton.Focus();
		messageText.text = message;
	}
	private void LevelIsInvalid( string message )
	{
		messageStatusImage.color = messageStatusInvalidColor;
		messageText.text = message;
		levelUploadButton.Unfocus();
	}
}
