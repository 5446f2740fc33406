/*
 * Boots the SDK. Awake records the instance and the screen scale. init adds the session and data
 * managers, loads the config, adds a UI sampler for UGUI projects and starts the session. Any
 * exception during init is caught and logged.
 */
using System;
using UnityEngine;

namespace RaldaVo
{
	/// <summary>
	/// The SDK's root component. Get creates a persistent "Jalvavan" GameObject on first access
	/// when none exists.
	/// </summary>
	public class UHMainManager : MonoBehaviour
	{
		private static UHMainManager instance;
		public UHSessionManager SessionMgr;

		public static UHMainManager Get
		{
			get { 
				if(instance == null)
				{
					GameObject goMain = new GameObject();
					goMain.name = "Jalvavan";
					instance = goMain.AddComponent<UHMainManager>();
					DontDestroyOnLoad(goMain);
				}

				return instance;
			}
			set { instance = value; }
		}

		void Awake(){
			instance = this;
			SetScreenRate();
		}

		public void init(){

			// init Sdk
			try{
				SessionMgr = gameObject.AddComponent<UHSessionManager>();
				// AddComponent runs Awake at once, so UHDataManager.Get is already set when
				// initConfig runs below.
				gameObject.AddComponent<UHDataManager>();

				Constants.SdkStatus = SDK_STATUS.LOADING;

				UHDataManager.Get.initConfig();

				// Sampling UI
				if(UHDataManager.Get.configSO.ui_type == UIType.UGUI)
				{
					UHUISampler UISampler = gameObject.AddComponent<UHUISampler>();
					UISampler.init();
				}

				SessionMgr.init();
			}catch (Exception e){
				// A missing config makes the ui_type access throw, and that case is reported as a
				// setup hint instead of an error.
				if(UHDataManager.Get.configSO == null)
				{
					Debug.Log("Setup Jalvavan config first. (Select : Editor Menu - Jalvavan - Jalvavan SDK)");
				}
				else
				{
					Debug.LogError(e);
				}
			}
		}

		//Quit SDK
		public void Quit()
		{
			// SessionMgr is assigned only in init, so Quit before init throws.
			SessionMgr.SetSessionClose();
		}

		private void SetScreenRate()
		{
			// For 1920x1080, longSide is 1920 and SCREEN_RATE is 1.875.
			float longSide = Mathf.Max(Screen.width, Screen.height);
			Constants.SCREEN_RATE = longSide / 1024f;
		}


	}
}
