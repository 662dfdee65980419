using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using System.IO;

/// <summary>
/// Generic progress store; one static instance per score type T, reached through Get, Create or
/// Load, each of which replaces the shared instance.
/// </summary>
[Serializable]
public class LevelManager<T> where T : BaseLevelScoreData, new()
{
	public LevelManagerData<T> levelManagerData;
	private SerializeHelper<LevelManagerData<T>> serializer;
	
	private static LevelManager<T> instance;
	
	private int currentWorldIndex;
	private int currentLevelIndex;
	
	private bool _hasUnlockedNewLevel = false;
	private bool _hasUnlockedNewWorld = false;
	
	public LevelManager ()
	{
	}
	
	#region instancia e  acesso estatico
	public static LevelManager<T> Get ()
	{
		if (instance == null) {
			// Get never creates defaults: with no saved file it relies on Load, and any exception
			// from reading that file propagates to the caller.
			instance = Load ();

			if (instance == null)
				Debug.LogError ("LevelManager: È necessario inicializar esta classe");
		}
		
		return instance;
	}
	#endregion
	
	/// <summary>
	/// amountWorlds and amountLevels are used only when no progress file exists and no install
	/// resource is found; they must both be at least 1, because world 0 and level 0 are unlocked by
	/// index.
	/// </summary>
	public static LevelManager<T> Create (int amountWorlds,int amountLevels)
	{
		//se já esiver salvo ele apenas carrega caso contrario começa criar os niveis na memoria
		if (!File.Exists (CoreLevelDef.PERSISTENT_DATA_PATH)) {
			instance = new LevelManager<T> ();

			//Tenta detectar se existe algum config.txt na RESOURCE_INSTALL
			if (Resources.Load (CoreLevelDef.RESOURCE_INSTALL_PATH) != null) {
				// Install copies the bundled config and reloads it, replacing the instance created
				// just above.
				Install ();
			} else {
				// Se não instala nos padrões
				instance.levelManagerData = new LevelManagerData<T> ();

				BaseWorld<T>[] worlds = new BaseWorld<T>[amountWorlds];
				
				for (int indexWorld = 0; indexWorld < amountWorlds; indexWorld++) {
					worlds [indexWorld] = new BaseWorld<T> ();
					worlds [indexWorld].levels = new BaseLevelData<T>[amountLevels];
					worlds [indexWorld].index = indexWorld;
					
					for (int indexLevel = 0; indexLevel < amountLevels; indexLevel++) {
						worlds [indexWorld].levels [indexLevel] = new BaseLevelData<T> ();
						worlds [indexWorld].levels [indexLevel].score = new T ();
						worlds [indexWorld].levels [indexLevel].index = indexLevel;
						worlds [indexWorld].levels [indexLevel].worldIndex = indexWorld;
					}
				}
				//Forçar mundos a começar travados, apenas o primeiro mundo
				worlds [0].locked = false;
				//Forçar 1º oponente está desbloquedo
				worlds [0].levels [0].locked = false;

				instance.levelManagerData.worlds = worlds;
				
				// Save writes to PERSISTENT_LEVEL_CONFIG_PATH while the existence checks and loads
				// use PERSISTENT_DATA_PATH, so both constants must name the same file or defaults
				// are rebuilt on every launch.
				instance.Save (false);
			}
		} else {
			instance = Load ();
		}
		
		return instance;
	}
	
	/// <summary>
	/// Unlike Create, Init keeps an existing static instance, so a second LevelManager only
	/// registers itself if none was set before.
	/// </summary>
	public void Init ()
	{
		if (!isInstalled)
			Install ();
		if (isInstalled) {
			serializer = new SerializeHelper<LevelManagerData<T>> ();
			levelManagerData = serializer.Deserialize (CoreLevelDef.PERSISTENT_DATA_PATH);
		}
		
		//registra instancia estatica
		if (instance == null)
			instance = this;
	}
	
	/// <summary>
	/// Load always replaces the shared instance, even when one already exists.
	/// </summary>
	public static LevelManager<T> Load ()
	{
		instance = new LevelManager<T> ();
		
		SerializeHelper<LevelManagerData<T>> serializer = new SerializeHelper<LevelManagerData<T>> ();
		instance.levelManagerData = serializer.Deserialize (CoreLevelDef.PERSISTENT_DATA_PATH);
		
		return instance;
	}


	public bool UnlockWorldByIndex (int worldIndex, bool unlockFirstLevelAtWorld)
	{
		// A world unlocks only when the world before it is already unlocked; world 0 has no
		// predecessor. The result is true whenever that rule is met, even if nothing changed or
		// worldIndex is out of range.
		var count = levelManagerData.worlds.Length;
		
		_hasUnlockedNewWorld = false;
		
		if (worldIndex > 0 && levelManagerData.worlds [worldIndex - 1].locked)
			return false;
		else if (worldIndex < count && levelManagerData.worlds [worldIndex].locked) {
			levelManagerData.worlds [worldIndex].locked = false;
			
			if (unlockFirstLevelAtWorld)
				UnlockLevelAtWorld(worldIndex,0);

			Save (false);
			
			_hasUnlockedNewWorld = true;
		}
		
		return true;
	}

	/// <summary>
	/// Desbloqueado o nivel posição [worldIndex , levelIndex]
	/// </summary>
	/// <param name="worldIndex">World index.</param>
	/// <param name="levelIndex">Level index.</param>
	public bool UnlockLevelAtWorld (int worldIndex, int levelIndex)
	{
		BaseWorld<T> world = GetWorld (worldIndex);

		// A level inside a locked world stays locked, and the result then is false. This method
		// never saves on its own.
		if (!world.locked) {
			if (levelManagerData.worlds [worldIndex].levels [levelIndex].locked)
				levelManagerData.worlds [worldIndex].levels [levelIndex].locked = false;

			return true;
		} else 
			return false;
	}
	
	public void LockAllWorlds ()
	{
		foreach (BaseWorld<T> world in levelManagerData.worlds) {
			world.locked = true;
			LockAllLevels (world.index);
		}
		
		Save (false);
	}
	
	/// <summary>
	/// Trava todos os niveis (opoententes) de um respectivo mundo (treminal)
	/// </summary>
	/// <param name="worldIndex">Índice do mundo a ser travado</param>
	public void LockAllLevels (int worldIndex)
	{
		foreach (BaseLevelData<T> level in levelManagerData.worlds[worldIndex].levels) {
			level.locked = true;
		}

		Save (false);
	}
	
	public BaseWorld<T>[] GetAllWorlds ()
	{
		return levelManagerData.worlds;
	}

	public int GetTotalUnlockedWorlds()
	{
		var count = 0;

		foreach(var world in levelManagerData.worlds)
		{
			if(!world.IsLocked) count ++;
		}

		return count;
	}
	
	/// <summary>
	/// Obtem o atual level;
	/// </summary>
	/// <returns>
	/// The level.
	/// </returns>
	public BaseLevelData<T> GetCurrentLevel ()
	{
		// Both indices start at 0 until SetLevel or SetWorld runs.
		return GetLevel (currentWorldIndex, currentLevelIndex);
	}

	public BaseWorld<T> GetCurrentWorld()
	{
		return GetWorld(currentWorldIndex);
	}
	
	/// <summary>
	/// obtem o proximo nivel (oponente)
	/// </summary>
	public BaseLevelData<T> GetNextLevel ()
	{
		if (HasNextLevel ())
			return GetLevel (currentWorldIndex, currentLevelIndex + 1);
		else
			return null;
	}
	
	/// <summary>
	/// obtem o proximo world(terminal)
	/// </summary>
	public BaseWorld<T> GetNextWorld ()
	{
		if (HasNextWorld ())
			return GetWorld (currentWorldIndex + 1);
		else
			return null;
	}

	/// <summary>
	/// Obtem um terminal
	/// </summary>
	/// <returns>The world.</returns>
	/// <param name="worldIndex">World index.</param>
	public BaseWorld<T> GetWorld (int worldIndex)
	{
		if (worldIndex < 0 || worldIndex >= GetAllWorlds ().Length)
			return null;

		// The lookup is by the stored index field, not by array position, so GenerateFile's
		// renumbering keeps the two in step.
		return GetAllWorlds ().Where (world => world.index == worldIndex).ElementAt (0);
	}
	
	/// <summary>
	/// obtem score do level atual
	/// </summary>
	/// <returns></returns>
	public T GetCurrentScoreData ()
	{
		return GetWorld (currentWorldIndex).GetLevel (currentLevelIndex).score;
	}
	
	/// <summary>
	/// obtem nivel (oponente)
	/// </summary>
	/// <returns>
	/// The level.
	/// </returns>
	/// <param name='worldIndex'>
	/// World index.
	/// </param>
	/// <param name='levelIndex'>
	/// Level index.
	/// </param>
	public BaseLevelData<T> GetLevel (int worldIndex, int levelIndex)
	{
		BaseWorld<T> world = GetWorld (worldIndex);
		return world.GetLevel (levelIndex);
	}
	
	public BaseLevelData<T> GetLevel (int levelIndex)
	{
		return GetLevel (currentWorldIndex, levelIndex);
	}
	
	/// <summary>
	/// Retorna a quantidade de estrelas do mundo.
	/// </summary>
	/// <returns>The amount stars.</returns>
	public int GetAmountStarsCapturedAtWorld (int indexWorld)
	{
		int amountStars = 0;

		// The count always reads the InkMonkeyLevelScoreData manager's singleton, not this
		// instance, whatever T is.
		List<BaseLevelData<InkMonkeyLevelScoreData>> list 
			= new List<BaseLevelData<InkMonkeyLevelScoreData>>(LevelManager<InkMonkeyLevelScoreData>.Get().GetWorld(indexWorld).levels);

		list.ForEach(delegate(BaseLevelData<InkMonkeyLevelScoreData> data) {
			amountStars += data.score.GetAmountBestCapturedStars();
		});

		return amountStars;
	}

	/// <summary>
	/// Retorna a quantidade de estrelas do mundo atual.
	/// </summary>
	/// <returns>The amount stars at world.</returns>
	public int GetAmountStarsCapturedAtWorld ()
	{
		return GetAmountStarsCapturedAtWorld (currentWorld);
	}

	/// <summary>
	/// Retorna a quantidade de estrelas de todas as fases
	/// </summary>
	/// <returns>The amount stars.</returns>
	public int GetAmountStarsCaptured ()
	{
		var totalWorlds = GetAllWorlds ().Length;

		var amountStars = 0;

		for (var indexWorld = 0; indexWorld < totalWorlds; indexWorld ++) {
			amountStars += GetAmountStarsCapturedAtWorld(indexWorld);
		}

		return amountStars;
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	/// Badge
	////////////////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Retorna a quantidade de medalhar por mundo.
	/// </summary>
	/// <returns>The amount badge at world.</returns>
	public int GetAmountBadgeCapturedAtWorld (int indexWorld)
	{
		int amountBadge = 0;

		List<BaseLevelData<InkMonkeyLevelScoreData>> list 
		= new List<BaseLevelData<InkMonkeyLevelScoreData>>(LevelManager<InkMonkeyLevelScoreData>.Get().GetWorld(indexWorld).levels);
		
		list.ForEach(delegate(BaseLevelData<InkMonkeyLevelScoreData> data) {
			amountBadge += data.score.badge ? 1 : 0;
		});

		return amountBadge;
	}
	
	/// <summary>
	/// Retorna a quantidade de medalhas de todas as fases
	/// </summary>
	/// <returns>The amount badge.</returns>
	public int GetAmountBadgeCaptured ()
	{
		var totalWorlds = GetAllWorlds ().Length;
		
		var amountBadge = 0;
		
		for (var indexWorld = 0; indexWorld < totalWorlds; indexWorld ++) {
			amountBadge += GetAmountBadgeCapturedAtWorld(indexWorld);
		}
		
		return amountBadge;
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	/// Score
	////////////////////////////////////////////////////////////////////////////////////////
	public int GetTotalScoreAtWorld(int worldIndex)
	{
		// The total is the sum of bestScore over all levels; for example, best scores 120, 0 and
		// 45 give 165.
		int totalAmountLevel = GetWorld(worldIndex).levels.Length; 

		int totalScore = 0;

		for(int indexLevel = 0; indexLevel < totalAmountLevel; indexLevel ++)
		{
			totalScore += GetWorld(worldIndex).GetLevel(indexLevel).score.bestScore;
		}

		return totalScore;
	}
	
	/// <summary>
	/// Define o level (oponente) informado como a principal level (oponente)!
	/// </summary>
	/// <returns>
	/// The level.
	/// </returns>
	/// <param name='worldIndex'>
	/// World index.
	/// </param>
	/// <param name='levelIndex'>
	/// Level index.
	/// </param>
	public bool SetLevel (int worldIndex, int levelIndex)
	{
		// A level in an unlocked world is unlocked on selection, but nothing is saved; the indices
		// are set even when the world is locked.
		if (levelManagerData.worlds.Length > worldIndex && HasWorld (worldIndex)) {
			
			if (!GetWorld (worldIndex).locked)
				UnlockLevelAtWorld (worldIndex, levelIndex);
				
			currentWorldIndex = worldIndex;
			currentLevelIndex = levelIndex;
			
			return true;
		}
		
		return false;
	}

	public bool SetLevel (int levelIndex)
	{
		return SetLevel (currentWorldIndex, levelIndex);;
	}
	
	public bool SetLevel (int worldIndex, int levelIndex, bool forceUnlockWorld)
	{
		if (forceUnlockWorld)
			UnlockWorldByIndex (worldIndex, false);
		
		return SetLevel (worldIndex, levelIndex);
	}
	
	/// <summary>
	/// Define o mudo (terminal) informado como principal!
	/// </summary>
	public void SetWorld (int worldIndex)
	{
		currentWorldIndex = worldIndex;
	}
	
	/// <summary>
	/// Desbloqueia o próximo opontente
	/// </summary>
	public bool UnlockNextLevel ()
	{
		// This checks only whether some level of the world is still locked, not the next one
		// itself; past the world's last level it returns false.
		if (HasNextLevel () && HasLevelLockedAtWorld (currentWorldIndex)) {
			if (UnlockLevelAtWorld (currentWorldIndex, currentLevelIndex + 1)) {
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Desbloqueta todos os niveis de um respecievo mundo!
	/// </summary>
	/// <param name="worldIndex">Índice do mundo a ser desbloquado</param>
	public void UnlockAllLevelsAtWorld (int worldIndex)
	{
		UnlockWorldByIndex (worldIndex, true);
		
		int totalAmountLevels = GetWorld (worldIndex).levels.Length;
		
		for (int indexLevel = 0; indexLevel < totalAmountLevels; indexLevel ++) {
			UnlockLevelAtWorld (worldIndex, indexLevel);
		}
		
		// configuração para forçar salvamento	
		Save (false);
	}	
	
	/// <summary>
	/// Desbloqueia os níveis conforme o número de estrelas.
	/// </summary>
	/// <param name="amountStars">Amount stars.</param>
	public bool UnlockLevelsByAmountStars (int indexWorld, int amountStars)
	{
		//Obtem todos os niveis de um determinado mundo! 
		List<BaseLevelData<InkMonkeyLevelScoreData>> levels 
		= new List<BaseLevelData<InkMonkeyLevelScoreData>>(LevelManager<InkMonkeyLevelScoreData>.Get().GetWorld(indexWorld).levels);

		//Filtra os niveis que podem ser desbloqueados por causa da quantidade de estrelas
		levels = levels.Where (level => ( level.amountStarsNecessary <= amountStars  && level.locked == true ) ).ToList();

		//Percorre os niveis filtrados e desbloqueia o level no Manager
		foreach (BaseLevelData<InkMonkeyLevelScoreData> currentLevel in levels)
		{
			if(UnlockLevelAtWorld(currentLevel.worldIndex,currentLevel.index))
				_hasUnlockedNewLevel = true;
		}

		// The flag is cleared only by the overload with no world index, so calling this one
		// directly can report an unlock from an earlier call.
		return _hasUnlockedNewLevel;
	}
	
	public bool UnlockLevelsByAmountStars (int amountStars)
	{
		//obtem todos os mundos presentes
		var worlds = GetAllWorlds ().Length;

		_hasUnlockedNewLevel = false;

		//percorre todos os mundos para checar niveis desbloqueados
		for (int indexWorld = 0; indexWorld < worlds; indexWorld ++) {
			if(UnlockLevelsByAmountStars (indexWorld, amountStars))
				_hasUnlockedNewLevel = true;
		}

		return _hasUnlockedNewLevel;
	}
	
	public void UnlockAllByStarsAndBadge ()
	{
		_hasUnlockedNewLevel = false;
		
		_hasUnlockedNewWorld = false;
		
		BaseWorld<T>[] worlds = GetAllWorlds ();
		// Stars and badges are summed before any unlocks, so an unlock made during this pass
		// cannot satisfy a later requirement in the same pass.
		int amountStars = GetAmountStarsCaptured ();
		int amountBadge = GetAmountBadgeCaptured ();
		
		foreach (BaseWorld<T> world in worlds) {
			// Worlds are visited in array order, which lets world n unlock right after world n-1.
			// The null check on world index-1 skips world 0.
			if (world.IsLocked
			    && world.amountStarsNecessary <= amountStars
			    && world.amountBadgeNecessary <= amountBadge
			    && GetWorld (world.index - 1) != null) {
				
				UnlockWorldByIndex (world.index, true);
			}
		}
		
		UnlockLevelsByAmountStars (amountStars);
	}
	
	public bool HasNextLevel ()
	{
		return HasLevel (currentWorldIndex, currentLevelIndex + 1);
	}
	
	public bool HasNextWorld ()
	{
		return HasWorld (currentWorldIndex + 1);
	}
	
	public bool HasLevel (int worldIndex, int levelIndex)
	{
		return (HasWorld (worldIndex) && GetWorld (worldIndex).levels.Length > levelIndex);
	}
	
	public bool HasWorld (int worldIndex)
	{
		return levelManagerData.worlds.Length > worldIndex;
	}
	
	public bool HasUnlockedNewLevel {
		get {
			return _hasUnlockedNewLevel;
		}
	}
	
	public bool HasUnlockedNewWorld {
		get {
			return _hasUnlockedNewWorld;
		}
	}
	
	public bool HasLevelLockedAtWorld (int worldIndex)
	{
		foreach (BaseLevelData<T> level in GetWorld(worldIndex).levels) {
			if (level.locked)
				return true;
		}
		
		return false;
	}
	
	public bool HasAllLevelsCompleteAtWorld (int worldIndex)
	{
		return !HasLevelLockedAtWorld (worldIndex);
	}
	
	public bool HasAllLevelsCompleteAtWorld ()
	{
		return !HasLevelLockedAtWorld (currentWorld);
	}
	
	/// <summary>
	/// verifica se o usuario está no ultimo nivel de todos os mundos
	/// </summary>
	/// <returns></returns>
	public bool IsEndLevel ()
	{
		if (currentWorldIndex == levelManagerData.worlds.Length - 1
			&& currentLevelIndex == GetWorld (currentWorldIndex).levels.Length - 1) {
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Salva no arquivo o estado atual dos mundos e niveis (oponentes)
	/// </summary>
	public void Save (bool updateStars = false, bool checkNewWorld = false)
	{
		// Captured stars and badges are stored per world only when asked for; otherwise the saved
		// counts may be stale.
		if (updateStars) {
			var worlds = GetAllWorlds();
			
			//Atualiza medalhas capturada
			for (var indexWorld = 0; indexWorld < worlds.Length; indexWorld ++) {
				worlds [indexWorld].amountCapturedStars = GetAmountStarsCapturedAtWorld(indexWorld);
				worlds[indexWorld].amountCapturedBadge = GetAmountBadgeCapturedAtWorld(indexWorld);
			}		
		}
		
		if (checkNewWorld) {
			// Unlocks run before writing so that they land in the same file; note that
			// UnlockWorldByIndex also saves on its own.
			UnlockAllByStarsAndBadge ();
		}
		
		serializer = new SerializeHelper<LevelManagerData<T>> ();
		serializer.Serialize (CoreLevelDef.PERSISTENT_LEVEL_CONFIG_PATH, levelManagerData);
	}

	#region Properties
	
	///<summary>
	/// gets if the progress was installed in the persistent data path.
	/// </summary>
	public bool isInstalled {
		get { return File.Exists (CoreLevelDef.PERSISTENT_DATA_PATH); }
	}
	
	public int currentWorld {
		get { return currentWorldIndex; }
	}
	
	#endregion
	
	#region Private Methods
	
	/// <summary>
	/// gera os terminais e os oponentes caso ainda não exista os arquivos de level
	/// </summary>
	private void GenerateFile ()
	{
		if (!Directory.Exists (CoreLevelDef.PERSISTENT_LEVEL_CONFIG_FOLDER))
			Directory.CreateDirectory (CoreLevelDef.PERSISTENT_LEVEL_CONFIG_FOLDER);
		
		
		BaseWorld<T>[] worlds = GetAllWorlds ();
		
		for (int indexWorld = 0; indexWorld < worlds.Length; indexWorld++) {
			BaseWorld<T> world = worlds [indexWorld];
			// Renumbers worlds and levels by array position so that index lookups match the order
			// in the file.
			world.index = indexWorld;

			for (int indexLevel = 0; indexLevel < world.levels.Length; indexLevel++) {
				
				world.levels [indexLevel].index = indexLevel;
				world.levels [indexLevel].worldIndex = world.index;
			}
		}
		
		
		levelManagerData.worlds = worlds;
		
		Save (false);
	}
	
	/// <summary>
	/// verifica se o arquivo de instalação está presente na Resources
	/// caso tiver ele será usado como padrão para ser instalado
	/// </summary>
	private static void Install ()
	{
		// It copies only when no progress file exists yet, so saved progress is never overwritten
		// by the bundled config.
		if (!File.Exists (CoreLevelDef.PERSISTENT_LEVEL_CONFIG_PATH)) {
			TextAsset textAsset = Resources.Load (CoreLevelDef.RESOURCE_INSTALL_PATH, typeof(TextAsset)) as TextAsset;
			
			if (textAsset != null) {
				
				Directory.CreateDirectory (CoreLevelDef.PERSISTENT_LEVEL_CONFIG_FOLDER);
			
				File.WriteAllBytes (CoreLevelDef.PERSISTENT_LEVEL_CONFIG_PATH, textAsset.bytes);
				instance = Load ();
			}
		}
	}
	
	#endregion
}
