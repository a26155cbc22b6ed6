using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Lanrorex_ data manager.
/// On y accede uniquement 
/// en passant par les méthodes ci dessous
/// </summary>
public class LANROREX_DataManager : MonoBehaviour {

	public AI_Boost[] tAvailableBoost;

	private LANROREX_NetworkManager scrptNetworkManager;

	private int iNbBillz;
	private int iNbNoNos;
	private int iMaxScore;

	//Variables temporaires permettant de sauvegarde les données du tableau de score
	private int iNbCoinsLastValue;
	private int iTotalDistanceLastValue;
	private int iNbNonosLastValue;
	private int iNbUsedBoostLastValue;
	private int iScoreLastValue;
	//Listes des boosts deja achetés
	private List<AI_Boost> lBoughtBoost;
	//Liste des differents boosts créés
	private List<AI_CreatedBoost> lCreatedBoost;
	//Liste des achievements à afficher
	private Dictionary<string, AdditionnalCollection.Achievement> dAchievements = new Dictionary<string, AdditionnalCollection.Achievement>();

	//Variable pour les transactions server
	private GameObject goCallbackEndgame;
	private string sCallbackEndGameName;

	//Variable pour les transactions serveur
	private GameObject goCallbackBought;
	private string sCallbackBought;
	private AI_Boost scrptCurBuyingBoost;

	//Le GameID de la partie en cours
	public string sCurGameId;

	//Récupération des tarif de chaque boost
	private string[] tsIAPPrices = new string[0];
	//Récupération des nombres de pièces / pack offert
	private string[] tsIAPBillzAmounts = new string[0];

	#region Init

	// Use this for initialization
	void Start () {
		//Init des variables du data manager
		InitVariables();
		//On assure sa persistence entre les scènes
		DontDestroyOnLoad(gameObject);
		//Récupération du network manager
		scrptNetworkManager = LANROREX_StaticFunctions.GetNetworkManager();

	}

	private void InitVariables(){
		
		lBoughtBoost = new List<AI_Boost>();
		lCreatedBoost = new List<AI_CreatedBoost>();
	}

	public void SetAchievements(JsonData achievements, JsonData userAchievements){
	
		dAchievements = new Dictionary<string, AdditionnalCollection.Achievement>();
		AdditionnalCollection.Achievement achievement;
		//Récupération de tous les achievements du server
		for(int i = 0; i<achievements.Count; i++){
			JsonData curAchievment = achievements[i];
			achievement = new AdditionnalCollection.Achievement();
			achievement.sId = curAchievment["_id"].ToString();
			achievement.sTitle = curAchievment["name"].ToString();
			achievement.sDescription = curAchievment["description"].ToString();
			achievement.sRewards = "" + curAchievment["rewards"]["payable_games"];
			achievement.bIsAWarded = false;
			achievement.bIsPending = false;
			dAchievements.Add(achievement.sId, achievement);
		}
		//Ajout des achievements déjà débloqués
		for(int i = 0; i<userAchievements.Count; i++){
			JsonData curAchievmentId= userAchievements[i];
			if(dAchievements.ContainsKey(curAchievmentId.ToString())){
				achievement = dAchievements[curAchievmentId.ToString()];
				achievement.bIsAWarded = true;
				dAchievements[achievement.sId] = achievement;
			}
				
		}
	}

	public Dictionary<string, AdditionnalCollection.Achievement> GetAchievements(){
		return dAchievements;
	}


	public void AchievementUnlocked(string _sAchievementId){
		AdditionnalCollection.Achievement sAchievement = dAchievements[_sAchievementId];
		sAchievement.bIsAWarded = true;
		sAchievement.bIsPending = true;
		dAchievements[_sAchievementId] = sAchievement;
	}

	public string GetPendingAchievement(){
		Dictionary<string, AdditionnalCollection.Achievement>.Enumerator enumAchievements = dAchievements.GetEnumerator();
		while(enumAchievements.MoveNext()){
			AdditionnalCollection.Achievement sAchievement = enumAchievements.Current.Value;
			if(sAchievement.bIsPending){
				return sAchievement.sId;
			}
		}
		return string.Empty;
	}

	public AdditionnalCollection.Achievement ConsumeAchievement(string _sAchievementId){
		AdditionnalCollection.Achievement sAchievment = dAchievements[_sAchievementId];
		sAchievment.bIsPending = false;
		dAchievements[_sAchievementId] = sAchievment;
		return dAchievements[_sAchievementId];
	}

	public void DeleteAllAchievement(){
		if(dAchievements != null)
			dAchievements.Clear ();
	}

	#endregion

	#region Boost

	/// <summary>
	/// Fonction permettant d'acheter un boost 
	/// En l'ajoutant à la liste des boosts achetés.
	/// </summary>
	public void BuyBoost(GameObject _goCallBack, string _sCallBackName, AI_Boost _scrptBoost){
		
		scrptCurBuyingBoost = _scrptBoost;
		
		if(scrptNetworkManager.GetIsLogged()){
			goCallbackBought = _goCallBack;
			sCallbackBought = _sCallBackName;
			scrptNetworkManager.BuyBoost(gameObject, "BoostBoughtServerResponse", _scrptBoost);
		}else{	//Mode local
			if(GetNbBillz() >= _scrptBoost.iPrice){
				SetBillz(GetNbBillz() - _scrptBoost.iPrice);
				if(lBoughtBoost.Contains(_scrptBoost) == false){
					lBoughtBoost.Add(_scrptBoost);
				}
				_goCallBack.SendMessage(_sCallBackName, true, SendMessageOptions.DontRequireReceiver);
			}else{
				_goCallBack.SendMessage(_sCallBackName, false, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	private void BoostBoughtServerResponse(JsonData _data){
		
		if(_data["status"].ToString() == "success"){
			if(lBoughtBoost.Contains(scrptCurBuyingBoost) == false){
				lBoughtBoost.Add(scrptCurBuyingBoost);
			}
			int iNbBilz = 0;
			int.TryParse(_data["data"]["billz"].ToString(), out iNbBilz);
			SetBillz(iNbBilz);
		}
		
		goCallbackBought.SendMessage(sCallbackBought, _data, SendMessageOptions.DontRequireReceiver);
		scrptCurBuyingBoost = null;
	}
	
	/// <summary>
	/// Permet de récupérer le prix d'un boost avant de commencer la partie
	/// En cas d'echec on le retire de la liste des boost achetés,
	/// Et on redonne les billz
	/// </summary>
	public void PayBackBoost(GameObject _goCallBack, string _sCallBackName, AI_Boost _scrptBoost){
		
		scrptCurBuyingBoost = _scrptBoost;
		
		if(scrptNetworkManager.GetIsLogged()){	//Mode en ligne
			goCallbackBought = _goCallBack;
			sCallbackBought = _sCallBackName;
			scrptNetworkManager.PayBackBoost(gameObject, "BoostPayBackServerResponse", _scrptBoost);
		}else{	//Mode local
			SetBillz(GetNbBillz() + _scrptBoost.iPrice);
			lBoughtBoost.Remove(_scrptBoost);
			_goCallBack.SendMessage(_sCallBackName, true, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void BoostPayBackServerResponse(JsonData _data){
		
		if(_data["status"].ToString() == "success"){
			lBoughtBoost.Remove(scrptCurBuyingBoost);
			int iNbBilz = 0;
			int.TryParse(_data["data"]["billz"].ToString(), out iNbBilz);
			SetBillz(iNbBilz);
		}
		scrptCurBuyingBoost = null;
		
		goCallbackBought.SendMessage(sCallbackBought, _data, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Récupère si le joueur a déjà acheté un boost spécifique
	/// </summary>
	public bool IsBoostBought(AI_Boost _scrptBoost){
		if(lBoughtBoost.Contains(_scrptBoost))
			return true;
		return false;
	}
	
	/// <summary>
	/// Récupère la liste de tout les boosts achetés
	/// </summary>
	public List<AI_Boost> GetAllBoughtBoost(){
		return lBoughtBoost;
	}
	
	/// <summary>
	/// Récupère un type de boost en fonction du boost acheté
	/// </summary>
	public AI_Boost GetBoost(AdditionnalCollection.eBoostType _boostType){
		foreach(AI_Boost scrptBoost in lBoughtBoost){
			if(scrptBoost.GetBoostType() == _boostType){
				return scrptBoost;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Une fois un boost utilisé on le retire de la liste des boosts
	/// achetés pour ne pas que l'utilisateur
	/// Puisse l'utiliser à nouveau
	/// </summary>
	public void BoostUsed(AI_Boost _scrptBoost){
		lBoughtBoost.Remove(_scrptBoost);
	}

	#endregion

	#region Creation

	public void NewProfil(){
		DeleteAllBoost();
		DeleteAllAchievement();
	}
	
	public void BoostCreated(AI_CreatedBoost scrptCreatedBoost){
		lCreatedBoost.Add(scrptCreatedBoost);
	}
	
	public void DeleteAllBoost(){
		foreach(AI_CreatedBoost scrptBoost in lCreatedBoost){
			if(scrptBoost != null)
				scrptBoost.DestroyBoost();
		}
		lCreatedBoost.Clear();
		lBoughtBoost.Clear();
	}

	#endregion

	#region Datas

	/// <summary>
	/// Fonction envoyant au serveur les infos
	/// contenues dans les dernieres valeurs de fin de partie
	/// </summary>
	public void EndGameDatasFromLastValues(GameObject _goCallBack, string _sCallbackName){
		goCallbackEndgame = _goCallBack;
		sCallbackEndGameName = _sCallbackName;
		if(scrptNetworkManager.GetIsLogged()){	//Envoi au server
			scrptNetworkManager.EndGameDatas(gameObject, "EndGameDataFromServer", iNbCoinsLastValue,
			                                 iTotalDistanceLastValue,
			                                 iNbNonosLastValue,
			                                 iNbUsedBoostLastValue,
			                                 iScoreLastValue);
		}
	}

	/// <summary>
	/// Fonction permettant d'envoyer les données de fin d'une partie au serveur
	/// et de les garder comme dernieres valeurs
	/// </summary>
	/// <param name="_goCallBack">Game object sur lequel sera appelé le resultat.</param>
	/// <param name="_sCallbackName">Nom de la méthode du CallBack.</param>
	/// <param name="_iNbCoins">Nombre de pièces recoltées</param>
	/// <param name="_iTotalDistance">Distance totalle parcourue</param>
	/// <param name="_iNbNonos">Nombre de nonos ramassés</param>
	/// <param name="_iNbUsedBoost">Nombre de boosts utilisés</param>
	/// <param name="_iScore">Score totalle</param>
	public void EndGameDatas(GameObject _goCallBack, string _sCallbackName, int _iNbCoins, int _iTotalDistance, int _iNbNonos, int _iNbUsedBoost, int _iScore){

		iNbCoinsLastValue = _iNbCoins;
		iNbNonosLastValue = _iNbNonos;
		iNbUsedBoostLastValue = _iNbUsedBoost;
		iScoreLastValue = _iScore;
		iTotalDistanceLastValue = _iTotalDistance;
		goCallbackEndgame = _goCallBack;
		sCallbackEndGameName = _sCallbackName;

		if(scrptNetworkManager.GetIsLogged()){	//Envoi au server
			scrptNetworkManager.EndGameDatas(gameObject, "EndGameDataFromServer", _iNbCoins,
			                                 _iTotalDistance,
			                                 _iNbNonos,
			                                 _iNbUsedBoost,
			                                 _iScore);
		}
	}
	
	private void EndGameDataFromServer(JsonData _data){
		
		if(_data["status"].ToString() == "success"){
			int iNbBilz = 0;
			int.TryParse(_data["data"]["billz"].ToString(), out iNbBilz);
			SetBillz(iNbBilz);
			
			int iNbNonos = 0;
			int.TryParse(_data["data"]["nonos"].ToString(), out iNbNonos);
			SetNonos(iNbNonos);
		}
		goCallbackEndgame.SendMessage(sCallbackEndGameName, _data, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Enregistre les données de fin de partie sans passer par le serveur :
	/// ajout des nonos et des billz, et mise à jour du max score
	/// </summary>
	public void EndGameDatasLocal(int _iNbCoins, int _iTotalDistance, int _iNbNonos, int _iScore){
		AddNonos(_iNbNonos);
		AddBillz(_iNbCoins);
		if(_iScore > GetMaxScore()){
			SetMaxScore(_iScore);
		}
	}
	
	/// <summary>
	/// Méthode permettant de récupérer le nombre de nonos du joueur
	/// </summary>
	public int GetNbNonos(){

		if(scrptNetworkManager == null)
			scrptNetworkManager = LANROREX_StaticFunctions.GetNetworkManager();

		if(scrptNetworkManager.GetOffLineMode()){
			return EncryptedPlayerPrefs.GetInt("Nonos");
		}else{
			return iNbNoNos;
		}
	}
	
	/// <summary>
	/// Ajout de nonos
	/// </summary>
	public void AddNonos(int _iNbNonos){
		if(scrptNetworkManager.GetOffLineMode()){
			EncryptedPlayerPrefs.SetInt("Nonos", EncryptedPlayerPrefs.GetInt("Nonos")  + _iNbNonos);
		}else{
			iNbNoNos += _iNbNonos;
		}
	}
	
	/// <summary>
	/// Set une nouvelle valeur de nonos
	/// </summary>
	public void SetNonos(int _iNonos){
		if(scrptNetworkManager.GetOffLineMode()){
			EncryptedPlayerPrefs.SetInt("Nonos", _iNonos );
		}else{
			iNbNoNos = _iNonos;
		}
	}
	
	/// <summary>
	/// Méthode permettant de récupérer le max score du joueur
	/// </summary>
	public int GetMaxScore(){

		if(scrptNetworkManager == null)
			scrptNetworkManager = LANROREX_StaticFunctions.GetNetworkManager();

		if(scrptNetworkManager.GetOffLineMode()){
			return EncryptedPlayerPrefs.GetInt("MaxScore");
		}else{
			return iMaxScore;
		}
	}
	
	/// <summary>
	/// Set le max score
	/// </summary>
	public void SetMaxScore(int _iScore){
		if(scrptNetworkManager.GetOffLineMode()){
			EncryptedPlayerPrefs.SetInt("MaxScore", _iScore );
		}else{
			iMaxScore = _iScore;
		}
	}
	
	/// <summary>
	/// Méthode permettant de récupérer le nombre de billz du joueur
	/// </summary>
	public int GetNbBillz(){

		if(scrptNetworkManager == null)
			scrptNetworkManager = LANROREX_StaticFunctions.GetNetworkManager();

		if(scrptNetworkManager.GetOffLineMode()){
			return EncryptedPlayerPrefs.GetInt("Billz");
		}else{
			return iNbBillz;
		}
	}
	
	/// <summary>
	/// Ajout de billz
	/// </summary>
	public void AddBillz(int _iBillz){
		if(scrptNetworkManager.GetOffLineMode()){
			EncryptedPlayerPrefs.SetInt("Billz", EncryptedPlayerPrefs.GetInt("Billz")  + _iBillz);
		}else{
			iNbBillz += _iBillz;
		}
	}
	
	/// <summary>
	/// Set une nouvelle valeur de billz
	/// </summary>
	public void SetBillz(int _iBillz){
		if(scrptNetworkManager.GetOffLineMode()){
			EncryptedPlayerPrefs.SetInt("Billz", _iBillz );
		}else{
			iNbBillz = _iBillz;
		}
	}

	/// <summary>
	/// Récupère les données du user envoyées par le serveur
	/// </summary>
	public void SetGameData(JsonData _data){

		int.TryParse(_data["data"]["user_data"]["bills"].ToString(), out iNbBillz);
		int.TryParse(_data["data"]["user_data"]["nonos"].ToString(), out iNbNoNos);
		int.TryParse(_data["data"]["user_data"]["max_score"].ToString(), out iMaxScore);
	}

	public void UpdateDataFromLocal(){
		
		iNbBillz = GetNbBillz();
		iNbNoNos = GetNbNonos();
		iMaxScore = GetMaxScore();
	}

	#endregion

	#region Score

	public void GetHighScores(GameObject _goCallBack, string _sCallBackName, string _sort){
		scrptNetworkManager.GetHighScores(_goCallBack, _sCallBackName, _sort);
	}

	#endregion

	#region InAppPurchase

	public string[] GetIAPPrices(){
		return tsIAPPrices;
	}
	
	public string[] GetIAPBillzAmounts(){
		return tsIAPBillzAmounts;
	}
	
	public void SetIAPItems(JsonData iapItems){
		
		tsIAPPrices = new string [iapItems.Count];
		tsIAPBillzAmounts = new string[iapItems.Count];
		for(int i = 0; i<iapItems.Count; i++){
			JsonData curIAPItem = iapItems[i];
			tsIAPPrices[i] = curIAPItem["prix"].ToString();
			tsIAPBillzAmounts[i] = curIAPItem["nb"].ToString();
			LANROREX_StaticFunctions.GetStoreKit().tsProductIdentifiers[i] = curIAPItem["id"].ToString();
		}
	}

	#endregion
}
