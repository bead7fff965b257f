/*
 * Runs in-app purchases through Unity IAP. Start initializes the store once, registering one
 * non-consumable and four consumable products under internal IDs mapped to Apple and Google Play
 * IDs, and OnInitialized keeps the controller and extensions in static fields. Purchase buys
 * consumables directly, but for the non-consumable it first tries a restore through the Apple
 * extension and falls back to a real purchase when a 5-second wait sees no restored transaction.
 * Static flags carry state between these asynchronous callbacks. Every path ends in
 * startMng.PurchaseEnd with a product ID, "NoAds" or "PurchaseFailed", so startMng must be
 * assigned before purchasing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseMng : MonoBehaviour, IStoreListener
{
  public static PurchaseMng purchaseMng;
  public static StartMng startMng;

  /// <summary>
  /// Static so the initialized store outlives this component; Start skips initialization while it
  /// is set.
  /// </summary>
  public static IStoreController storeController;
  public static IExtensionProvider extensionProvider;
  public static string itemID = string.Empty;
  /// <summary>
  /// Set only when Purchase starts the NoAds flow, so RestoreResult knows to fall back to buying
  /// itemID; false means only a restore was requested.
  /// </summary>
  public static bool purchaseFlag = false;
  /// <summary>
  /// True while a restore is in progress; ProcessPurchase uses it to tell a restored NoAds from a
  /// newly bought one.
  /// </summary>
  public static bool restoreFlag = false;
  /// <summary>
  /// Set by ProcessPurchase when NoAds arrives during a restore, telling RestoreResult the product
  /// is already owned.
  /// </summary>
  public static bool restoreSuccess = false;
  public static string[] ConsumableID = new string[]{"Coin0", "Coin1", "Coin2", "Coin3"};
  public static string NonConsumableID = "NoAds";
  /// <summary>
  /// Index 0 is shown after a successful restore, 1 after a failed one, 2 after any payment
  /// failure.
  /// </summary>
  public static string[] alertText = new string[] {"購入を復元しました", "購入を復元できませんでした", "決済に失敗しました"};

/////////////////////////////////////////////////////////////////////////
// 購入初期化
/////////////////////////////////////////////////////////////////////////
  private void Start()
  {
    // Static callbacks such as OnTransactionsRestored need this instance to start coroutines.
    purchaseMng = this;
    itemID = string.Empty;
    purchaseFlag = false;
    restoreFlag = false;
    restoreSuccess = false;

    if (storeController == null)
    {
      InitializePurchasing();
    }
  }

/////////////////////////////////////////////////////////////////////////
// 購入処理
/////////////////////////////////////////////////////////////////////////
  public static void Purchase(string id)
  {
    // Clear flags left by any earlier attempt so a stale restoreSuccess or purchaseFlag cannot
    // steer this one.
    purchaseFlag = false;
    restoreFlag = false;
    restoreSuccess = false;
    Debug.Log("Purchase Start id: " + id );
    // ストア未初期化: 決済失敗として終了
    if (storeController == null)
    {
      DialogManager.Instance.ShowSubmitDialog(alertText[2],
      delegate(bool click)
      {
        startMng.PurchaseEnd("PurchaseFailed");
      });
    }else if (id == NonConsumableID)
    {
      // NoAds is restored before it is bought, so a user who already owns it is not charged again;
      // if nothing comes back within 5 seconds, RestoreResult buys itemID.
      purchaseFlag = true;
      itemID = id;
      Restore(id);
    }else{
      storeController.InitiatePurchase(id);
    }
  }

  public static void Restore(string id)
  {
    Debug.Log("Restore Start id: " + id );
    restoreFlag = true;
    // Restored products are replayed through ProcessPurchase; OnTransactionsRestored only reports
    // whether the restore request itself finished.
    var apple = extensionProvider.GetExtension<IAppleExtensions>();
    apple.RestoreTransactions(OnTransactionsRestored);
  }

/////////////////////////////////////////////////////////////////////////
	// 初期化
/////////////////////////////////////////////////////////////////////////
  public void InitializePurchasing()
	{
		//既に初期化されていたら、何もする必要ない
		if (IsInitialized())
    {
      return;
    }

		//builderにこれから登録するアイテムを追加
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

    // GooglePlay Platformに接続して設定
    builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");

    // 非消費型
    builder.AddProduct(NonConsumableID, ProductType.NonConsumable, new IDs() {
      { "INTORHYTHM_noads", AppleAppStore.Name }, // iOS用
      { "intorhythm_noads", GooglePlay.Name }     // Android用
    });

    // 消費型
    builder.AddProduct(ConsumableID[0], ProductType.Consumable, new IDs() {
      { "Coin00500", AppleAppStore.Name },
      { "coin00500", GooglePlay.Name }
    });

    builder.AddProduct(ConsumableID[1], ProductType.Consumable, new IDs() {
      { "Coin02000", AppleAppStore.Name },
      { "coin02000", GooglePlay.Name }
    });

    builder.AddProduct(ConsumableID[2], ProductType.Consumable, new IDs() {
      { "Coin05000", AppleAppStore.Name },
      { "coin05000", GooglePlay.Name }
    });

    builder.AddProduct(ConsumableID[3], ProductType.Consumable, new IDs() {
      { "Coin10000", AppleAppStore.Name },
      { "coin10000", GooglePlay.Name }
    });

    //上記で設定した商品情報の初期化　初期化が終わったかどうかの検知はOnInitializeFaliedとOnInitializedの2つで行う
    UnityPurchasing.Initialize(this, builder);
	}


	private bool IsInitialized()
  {
    // 1つでもnullだったらfalse、それ以外はtrue
    return storeController != null && extensionProvider != null;
  }

  // 初期化完了時
  public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
  {
    Debug.Log("OnInitialized");
    //コントローラーと拡張サービスは、後から利用できるように格納
    storeController = controller;
    extensionProvider = extensions;
  }

  public void OnInitializeFailed(InitializationFailureReason error)
  {
    // A failed initialization leaves storeController null, so later Purchase calls show the
    // payment-failure dialog and the next Start tries again.
    Debug.Log("OnInitializeFailed Reason:" + error);
  }

  // トランザクション成功時
  public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
  {
    Debug.Log(args.purchasedProduct.definition.id);

    // Unity IAP reports the internal ID here, not the store-specific one, so it is compared with
    // NonConsumableID.
    if (String.Equals(args.purchasedProduct.definition.id, NonConsumableID, StringComparison.Ordinal)){
      //非消費型は復元処理（クラッシュ対応）
      Debug.Log("ProcessPurchase Success!! restoreFlag: " + restoreFlag);

      // The no-ads flag is stored the same way whether the product was just bought or restored.
      ZPlayerPrefs.SetInt("setNoAdsFlag", 1);

      if (restoreFlag)
      {
        // Tells the pending RestoreResult that NoAds is owned, so it neither shows the failure
        // dialog nor starts a purchase.
        restoreSuccess = true;
        StopCoroutine("RestoreResult");

		    // Only iOS shows the restore confirmation dialog; other platforms end without one.
		    if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
          DialogManager.Instance.ShowSubmitDialog(alertText[0],
          delegate(bool click)
          {
            startMng.PurchaseEnd("NoAds");
          });
        }else{
          startMng.PurchaseEnd("NoAds");
        }
      }else{
        startMng.PurchaseEnd("NoAds");
      }
    }else{
      //消費型購入処理
      startMng.PurchaseEnd(args.purchasedProduct.definition.id.ToString());
    }

    // Complete tells Unity IAP the reward has been granted, so the transaction is not delivered
    // again.
    return PurchaseProcessingResult.Complete;
  }

  // トランザクション失敗時
  public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
  {
    // storeSpecificId logs the store's own ID, for example coin00500 on Google Play rather than
    // Coin0.
    Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

    DialogManager.Instance.ShowSubmitDialog(alertText[2],
    delegate(bool click)
    {
      startMng.PurchaseEnd("PurchaseFailed");
    });
  }

  // 購入の復元
  // 処理が完了したタイミングでSuccessの場合は購入処理から復元
  // Failedの場合は復元失敗のためアラートを表示
  // 購入処理のコールバック終了時に5秒間のタイムアウトを設定して復元結果を判定
  public static void OnTransactionsRestored(bool result)
  {
    Debug.Log("OnTransactionsRestored: " + result);

    if (result)
    {
      // A finished restore request does not mean NoAds was owned, so RestoreResult waits for
      // ProcessPurchase to set restoreSuccess before deciding.
      purchaseMng.StartCoroutine(RestoreResult());
    }else{
      // Cleared so a later ProcessPurchase for NoAds is treated as a new purchase.
      restoreFlag = false;
      DialogManager.Instance.ShowSubmitDialog(alertText[1],
      delegate(bool click)
      {
        startMng.PurchaseEnd("NoAds");
      });
    }
  }

  // 何のイベントも出なかったケースのPurchaseEnd
  public static IEnumerator RestoreResult()
  {
    float wait = 5f;
    Debug.Log("RestoreResult Wait Time is " + wait + "sec");
    yield return new WaitForSeconds(wait);

    // Owned NoAds sets restoreSuccess, so neither branch runs; unowned with purchaseFlag true buys
    // itemID; unowned with a restore-only request reports that nothing was restored.
    if (!restoreSuccess && !purchaseFlag)
    {
      if (Application.platform == RuntimePlatform.IPhonePlayer)
      {
        DialogManager.Instance.ShowSubmitDialog(alertText[1],
        delegate(bool click)
        {
          startMng.PurchaseEnd("NoAds");
        });
      }else{
        startMng.PurchaseEnd("NoAds");
      }
    }else if (!restoreSuccess && purchaseFlag){
      // Cleared first so the ProcessPurchase that follows this purchase takes the non-restore
      // branch.
      restoreFlag = false;
      storeController.InitiatePurchase(itemID);
    }
  }
}
