using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Soomla;
using Vexe.Runtime.Types;
using UnityEngine.Events;

[Prefab("Singletons")] 
public class ApplicationManager : Singleton<ApplicationManager> {

    public readonly SceneTransition LastSceneTransition = new SceneTransition();

    [Show]
    private string lastLoadedLevel;

    public UnityAction WillExitScene;

    public enum Scene {
        Campaign, CreateCommunityLevel, SolveCommunityLevel, SolveCampaignLevel, UnknownScene
    }

    #if !UNITY_WEBPLAYER

    public void GoToLastScene() {
        Application.LoadLevel(lastLoadedLevel);
    }

    private void GoToSceneWithName(string name, bool clearTransitionData, Level level = null, GamePlayer createdBy = null) {
        lastLoadedLevel = Application.loadedLevelName;

        if (clearTransitionData)
        {
            LastSceneTransition.ClearData();
            LastSceneTransition.Level = level;
            LastSceneTransition.Player = createdBy;
        }

        StartCoroutine(GoToSceneWithNameEnumerator(name));
    }
    
    public void GoToScene (Scene scene, Level level = null, GamePlayer createdBy = null)
    {
        string sceneName = NameForScene (scene);
        GoToSceneWithName (sceneName, true, level, createdBy);
    }

    private IEnumerator GoToSceneWithNameEnumerator(string name)
    {
        if (WillExitScene != null)
        {
            WillExitScene.Invoke();
        }

        LoadingScreen.ShowScreen();
        yield return new WaitForEndOfFrame();

        while (LoadingScreen.IsPlayingShowScreenAnimation())
        {
            yield return new WaitForSeconds(0.2f);
        }

        AsyncOperation asyncLoad = Application.LoadLevelAsync(name);
        yield return asyncLoad;

        LoadingScreen.HideScreen();
    }

    public void GoToCampaignWorldMapScene() 
    {
        GoToScene(Scene.Campaign);
    }

    public void GoToCampaignLevelScene() 
    {
        GoToScene(Scene.SolveCampaignLevel);
    }

    public void GoToSolveCommunityLevelScene() 
    {
        GoToScene(Scene.SolveCommunityLevel);
    }

    public void ReloadScene(bool clearTransitionData = true)
    {
        GoToSceneWithName(Application.loadedLevelName, clearTransitionData);
    }

    #endif // !UNITY_WEBPLAYER

    private string NameForScene(Scene scene) 
    {
        switch (scene) 
        {
            case Scene.Campaign:
                return "CampaignScene";
            case Scene.CreateCommunityLevel:
                return "CommunityLevelCreateScene";
            case Scene.SolveCommunityLevel:
                return "CommunityLevelSolveScene";
            case Scene.SolveCampaignLevel:
                return "CampaignLevelScene";
            default:
                throw new System.Exception(string.Empty);
        }
    } 

    private Scene SceneForName (string sceneName) {
        switch (sceneName) {
        case "CampaignScene":
            return Scene.Campaign;
        case "CommunityLevelCreateScene":
            return Scene.CreateCommunityLevel;
        case "CommunityLevelSolveScene":
            return Scene.SolveCommunityLevel;
        case "CampaignLevelScene":
            return Scene.SolveCampaignLevel;
        default:
            return Scene.UnknownScene;
        }
    }

    public Scene LoadedScene() 
    {
        return SceneForName (Application.loadedLevelName);
    }
}
