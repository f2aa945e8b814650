/*
 * Keeps a pool of Enemy instances and places them around the player. Init sums the per-type maxima
 * into maxEnemies, may swap the hyena prefab or spawn special groups, builds the pool, places an
 * initial batch and then places a batch every 10 seconds; battle mode instead pools one type and
 * places it all at once. Placement picks free enemies of a randomly weighted type and positions
 * them in the player's local frame. totalEnemies counts placements against maxEnemies, and
 * ReduceEnemies lowers it, resetting regular enemies and destroying special ones.
 */
using System.Collections.Generic;
using UnityEngine;
public class EnemyGenerator : MonoBehaviour
{
    public Transform enemyPool;
    public Enemy[] enemies; // 0 -> Warthog, 1 -> Gazelle, 2 -> Zebra, 3 -> Hyena, 4 -> Lion, 5 -> Elephant, 6 -> Rhino, 7 -> Rabbit, 8 -> Cheetah
    public Enemy hyenaMate;
    public Enemy specialHyena;
    public Enemy babbyWarthog;
    public Enemy babyElephant;
    /// <summary>
    /// Base distance from the player for placement; battle mode lowers it by 20.
    /// </summary>
    public float placementDifference;
    public int maxWarthog;
    public int maxGazelle;
    public int maxZebra;
    public int maxHyena;
    public int maxLion;
    public int maxElephant;
    public int maxRhino;
    public int maxRabbit;
    public int maxCheetah;
    /// <summary>
    /// Sum of every per-type maximum; also the range of the weighted type roll.
    /// </summary>
    int maxEnemies;
    int totalEnemies;
    List<Enemy> enemyList;

    void Start()
    {

    }

    void OnDestroy()
    {
        // Stops the repeating PlaceRegularEnemies call.
        StopGeneration();
    }

    void GenerateAllEnemies()
    {
        GenerateEnemies(0, maxWarthog);
        GenerateEnemies(1, maxGazelle);
        GenerateEnemies(2, maxZebra);
        GenerateEnemies(3, maxHyena);
        GenerateEnemies(4, maxLion);
        GenerateEnemies(5, maxElephant);
        GenerateEnemies(6, maxRhino);
        GenerateEnemies(7, maxRabbit);
        GenerateEnemies(8, maxCheetah);
    }

    /// <summary>
    /// Each instance is Reset, which deactivates it, then parented under enemyPool and kept in
    /// enemyList for reuse.
    /// </summary>
    void GenerateEnemies(int index, int maxCount)
    {
        for (int i = 0; i < maxCount; i++)
        {
            Enemy enemy = Instantiate(enemies[index]) as Enemy;
            enemy.Reset();
            enemy.gameObject.SetActive(false);
            enemyList.Add(enemy);
            enemy.transform.parent = enemyPool;
        }
    }

    /// <summary>
    /// Returns null when no pooled enemy is free. Otherwise it rolls a type, scans for a free enemy
    /// of it and, if none, rolls a type other than the one just tried; it gives up when
    /// GetEnemyTypeToAdd times out with kEnemyNone.
    /// </summary>
    Enemy GetEnemyToAdd()
    {
        Enemy enemy = null;
        if (!enemyList.Exists(e => e.IsFree()))
        {
            return null;
        }

        Constants.EnemyType type = GetEnemyTypeToAdd(Constants.EnemyType.kEnemyNone);

        bool tryingToFindEnemy = true;
        do
        {
            for (int i = 0; i < enemyList.Count; i++)
            {
                if (enemyList[i].IsFree() && enemyList[i].Type == type)
                {
                    enemy = enemyList[i];
                    break;
                }
            }

            if (enemy != null)
            {
                tryingToFindEnemy = false;
            }
            else
            {
                type = GetEnemyTypeToAdd(type);
                if (type == Constants.EnemyType.kEnemyNone)
                {
                    enemy = null;
                    tryingToFindEnemy = false;
                }
            }
        } while (tryingToFindEnemy);

        return enemy;
    }

    /// <summary>
    /// Rolls 1..maxEnemies. The first matching branch wins, so bands are 1–4 warthog, 5–12 gazelle,
    /// 13–20 zebra, 21–24 hyena, 25 lion, 26–29 elephant, 30–33 rhino, 34–43 rabbit, 44 cheetah. A
    /// roll of 24 gives hyena, 25 lion, and anything above 44 stays warthog.
    /// </summary>
    Constants.EnemyType GetEnemyTypeToAdd(Constants.EnemyType oldType)
    {
        Constants.EnemyType finalType = Constants.EnemyType.kEnemyNone;
        float timeForTryingNewType = 0;

        do
        {
            int randomNumber = Random.Range(0, maxEnemies) + 1;
            finalType = Constants.EnemyType.kEnemyWarthog;

            if (randomNumber <= 4)
            {
                finalType = Constants.EnemyType.kEnemyWarthog;
            }
            else if (randomNumber <= 12 && randomNumber >= 4)
            {
                finalType = Constants.EnemyType.kEnemyGazelle;
            }
            else if (randomNumber <= 20 && randomNumber >= 12)
            {
                finalType = Constants.EnemyType.kEnemyZebra;
            }
            else if (randomNumber <= 24 && randomNumber >= 20)
            {
                finalType = Constants.EnemyType.kEnemyHyena;
            }
            else if (randomNumber <= 25 && randomNumber >= 24)
            {
                finalType = Constants.EnemyType.kEnemyLion;
            }
            else if (randomNumber <= 29 && randomNumber >= 25)
            {
                finalType = Constants.EnemyType.kEnemyElephant;
            }
            else if (randomNumber <= 33 && randomNumber >= 29)
            {
                finalType = Constants.EnemyType.kEnemyRhino;
            }
            else if (randomNumber <= 43 && randomNumber >= 33)
            {
                finalType = Constants.EnemyType.kEnemyRabbit;
            }
            else if (randomNumber <= 44 && randomNumber >= 43)
            {
                finalType = Constants.EnemyType.kEnemyCheetah;
            }

            // deltaTime is fixed within one frame, so this counts iterations: at 1/60 s, 15 rolls
            // pass 0.24 and return kEnemyNone.
            timeForTryingNewType += Time.deltaTime;
            float newTime = 0.12f;
            newTime *= 2;
            if (timeForTryingNewType > newTime)
            {
                finalType = Constants.EnemyType.kEnemyNone;
                break;
            }
        } while (finalType == oldType);

        return finalType;
    }

    void PlaceRegularEnemies()
    {
        PlaceEnemies(false);
    }

    /// <summary>
    /// Skips placement once totalEnemies reaches maxEnemies. By default it places 3 to 5
    /// (Random.Range(2,5) gives 2–4, plus 1). totalEnemies grows by the requested count whether or
    /// not AddEnemy found a free enemy.
    /// </summary>
    void PlaceEnemies(bool areInitialOnes, int maxEnemiesToPlace = -1)
    {
        if (totalEnemies < maxEnemies)
        {
            int enemiesCanBeAdded = 0;
            if (maxEnemiesToPlace == -1)
            {
                enemiesCanBeAdded = Random.Range(2, 5) + 1;
            }
            else
            {
                enemiesCanBeAdded = maxEnemiesToPlace;
            }

            Vector3[] dirs = new Vector3[enemiesCanBeAdded];
            Vector2[] addVectors = new Vector2[enemiesCanBeAdded];
            // Slots 0–2 (behind, left and right, no offset) are written unconditionally, so the
            // count must be at least three.
            dirs[0] = Vector3.back;
            dirs[1] = Vector3.left;
            dirs[2] = Vector3.right;

            addVectors[0] = Vector2.zero;
            addVectors[1] = Vector2.zero;
            addVectors[2] = Vector2.zero;

            if (enemiesCanBeAdded > 3)
            {
                dirs[3] = Vector3.right;
                Vector2 tempVector = GetXAndZRandomAddValues(areInitialOnes);
                // Extra slots get random offsets: slot 3 to the right with z negated, slot 4 to
                // the left with both negated.
                addVectors[3] = new Vector2(tempVector.x, -tempVector.y);
            }
            if (enemiesCanBeAdded > 4)
            {
                dirs[4] = Vector3.left;
                Vector2 tempVector = GetXAndZRandomAddValues(areInitialOnes);
                addVectors[4] = new Vector2(-tempVector.x, -tempVector.y);
            }

            for (int i = 0; i < enemiesCanBeAdded; i++)
            {
                if (Controller.GetGameType() == Constants.GameType.kGameTypeBattles)
                {
                    // Battle mode places pool entries by index instead of a weighted pick.
                    AddEnemy(dirs[i], areInitialOnes, addVectors[i], enemyList[i]);
                }
                else
                {
                    AddEnemy(dirs[i], areInitialOnes, addVectors[i], null);
                }
            }

            totalEnemies += enemiesCanBeAdded;
        }
    }

    /// <summary>
    /// With placementDifference 50 a regular distance is 60–79; initial ones subtract another
    /// 10–29, giving 31–69.
    /// </summary>
    float GetAddValue(bool areInitialOnes)
    {
        float addValue = placementDifference;

        addValue += Random.Range(10, 30);
        if (areInitialOnes)
        {
            addValue -= Random.Range(10, 30);
        }

        return addValue;
    }

    /// <summary>
    /// Each axis is 30–69; initial placements subtract 30–49, giving -19 to 39.
    /// </summary>
    Vector2 GetXAndZRandomAddValues(bool areInitialOnes)
    {
        int tempX = Random.Range(30, 70);
        int tempZ = Random.Range(30, 70);

        if (areInitialOnes)
        {
            tempX -= Random.Range(30, 50);
            tempZ -= Random.Range(30, 50);
        }

        return new Vector2(tempX, tempZ);
    }

    void AddEnemy(Vector3 dir, bool areInitialOnes, Vector2 addVector, Enemy enemy)
    {
        if (enemy == null)
        {
            enemy = GetEnemyToAdd();
        }
        if (enemy != null)
        {
            // The direction is scaled by the distance in the player's local space, shifted by the
            // world-space offset and set to the player's height.
            Vector3 tempVector = GameController.SharedController().player.transform.TransformPoint(dir * GetAddValue(areInitialOnes));
            tempVector.x += addVector.x;
            tempVector.z += addVector.y;

            tempVector.y = GameController.SharedController().player.transform.position.y;

            enemy.transform.position = tempVector;
            enemy.gameObject.SetActive(true);
            enemy.Init();
        }
    }

    /// <summary>
    /// Spawns a group in a row across one side of the player (behind, left or right, each a third
    /// of rolls). The special prefab sits in the middle with regular enemies[extraIndex] on each
    /// side, plus a fourth for kExtraCount with extraCount above 3. For kExtraCount the middle is
    /// the same prefab, defaulting to index 0 unless the parent is an elephant or rhino.
    /// </summary>
    void AddSpecialEnemy(Constants.ExtraType extra, int extraCount, Constants.EnemyType parentType)
    {
        int extraIndex = 0;
        Enemy specialEnemy = null;
        bool shouldCreateFourEnemies = false;

        if (extra == Constants.ExtraType.kExtraBabyWarthog)
        {
            extraIndex = 0;
            specialEnemy = babbyWarthog;
        }
        else if (extra == Constants.ExtraType.kExtraBabyElephant)
        {
            extraIndex = 5;
            specialEnemy = babyElephant;
        }
        else if (extra == Constants.ExtraType.kExtraCount)
        {
            if (parentType == Constants.EnemyType.kEnemyElephant)
            {
                extraIndex = 5;
            }
            else if (parentType == Constants.EnemyType.kEnemyRhino)
            {
                extraIndex = 6;
            }
            specialEnemy = enemies[extraIndex];

            if (extraCount > 3)
            {
                shouldCreateFourEnemies = true;
            }
        }

        int random = Random.Range(0, 15);

        Vector3 tempPosVector1 = Vector3.zero;
        Vector3 tempPosVector2 = Vector3.zero;
        Vector3 tempPosVector3 = Vector3.zero;
        Vector3 tempPosVector4 = Vector3.zero;

        // Sideways spacing as a fraction of distance: at distance 100 the flanks stand 4 units
        // either side of the middle.
        float difference = 0.04f;

        if (random < 5)
        {
            tempPosVector1 = new Vector3(-difference, 0, -1);
            tempPosVector2 = new Vector3(0, 0, -1);
            tempPosVector3 = new Vector3(difference, 0, -1);

            tempPosVector4 = new Vector3(difference * 1.5f, 0, -1);
        }
        else if (random < 10)
        {
            tempPosVector1 = new Vector3(-1, 0, -difference);
            tempPosVector2 = new Vector3(-1, 0, 0);
            tempPosVector3 = new Vector3(-1, 0, difference);

            tempPosVector4 = new Vector3(-1, 0, difference * 1.5f);
        }
        else if (random < 15)
        {
            tempPosVector1 = new Vector3(1, 0, -difference);
            tempPosVector2 = new Vector3(1, 0, 0);
            tempPosVector3 = new Vector3(1, 0, difference);

            tempPosVector4 = new Vector3(1, 0, difference * 1.5f);
        }

        float addValue = GetAddValue(false);
        // Special groups start 30 farther out than regular placements, at placementDifference plus
        // 40–59.
        addValue += 30;
        Vector2 addVector = GetXAndZRandomAddValues(false);

        Vector3 tempVector1 = GameController.SharedController().player.transform.TransformPoint(tempPosVector1 * addValue);
        Vector3 tempVector2 = GameController.SharedController().player.transform.TransformPoint(tempPosVector2 * addValue);
        Vector3 tempVector3 = GameController.SharedController().player.transform.TransformPoint(tempPosVector3 * addValue);
        Vector3 tempVector4 = GameController.SharedController().player.transform.TransformPoint(tempPosVector4 * addValue);

        tempVector1.x += addVector.x;
        tempVector1.z += addVector.y;
        tempVector2.x += addVector.x;
        tempVector2.z += addVector.y;
        tempVector3.x += addVector.x;
        tempVector3.z += addVector.y;
        tempVector4.x += addVector.x;
        tempVector4.z += addVector.y;

        AddSpecialEnemy(enemies[extraIndex], tempVector1);

        AddSpecialEnemy(specialEnemy, tempVector2);

        AddSpecialEnemy(enemies[extraIndex], tempVector3);

        if (shouldCreateFourEnemies)
        {
            AddSpecialEnemy(enemies[extraIndex], tempVector4);
        }
    }

    /// <summary>
    /// Instantiates outside the pool but adds the instance to enemyList and totalEnemies, so
    /// ReduceEnemies can find it.
    /// </summary>
    void AddSpecialEnemy(Enemy prefab, Vector3 pos)
    {
        Enemy specEnemy = Instantiate(prefab) as Enemy;
        specEnemy.Reset();
        specEnemy.transform.position = pos;
        specEnemy.gameObject.SetActive(true);
        enemyList.Add(specEnemy);
        specEnemy.transform.parent = enemyPool;
        specEnemy.Init();
        totalEnemies++;
    }

    public void Init(Constants.ExtraType extra, int extraCount, Constants.EnemyType parentType)
    {
        // Moves the pool to the parent of this object's root, so pooled enemies sit outside the
        // generator's hierarchy.
        enemyPool.transform.parent = transform.root.parent;

        maxEnemies = maxWarthog + maxGazelle + maxZebra + maxHyena + maxLion + maxElephant + maxRhino + maxRabbit + maxCheetah;
        totalEnemies = 0;
        enemyList = new List<Enemy>();

        if (Controller.GetGameType() != Constants.GameType.kGameTypeBattles)
        {
            if (extra == Constants.ExtraType.kExtraHyena)
            {
                // Replacing slot 3 makes every pooled hyena this prefab.
                enemies[3] = hyenaMate;
            }
            else if (extra == Constants.ExtraType.kExtraSpecialHyena)
            {
                enemies[3] = specialHyena;

                Vector3 tempVector2 = Vector3.zero;
                Vector3 tempVector3 = Vector3.zero;

                // Two special hyenas go left and right of the player with a shared offset;
                // otherwise one goes to a randomly chosen side.
                if (extraCount == 2)
                {
                    Vector3 tempPos2 = Vector3.left;
                    Vector3 tempPos3 = Vector3.right;

                    float addValue = GetAddValue(false);
                    addValue += 30;
                    Vector2 addVector2 = GetXAndZRandomAddValues(false);
                    tempVector2 = GameController.SharedController().player.transform.TransformPoint(tempPos2 * addValue);
                    tempVector2.x += addVector2.x;
                    tempVector2.z += addVector2.y;
                    tempVector3 = GameController.SharedController().player.transform.TransformPoint(tempPos3 * addValue);
                    tempVector3.x += addVector2.x;
                    tempVector3.z += addVector2.y;
                }
                else
                {
                    int random = Random.Range(0, 15);
                    Vector3 tempPosVector2 = Vector3.zero;

                    if (random < 5)
                    {
                        tempPosVector2 = Vector3.back;
                    }
                    else if (random < 10)
                    {
                        tempPosVector2 = Vector3.left;
                    }
                    else
                    {
                        tempPosVector2 = Vector3.right;
                    }

                    float addValue = GetAddValue(false);
                    addValue += 30;
                    Vector2 addVector = GetXAndZRandomAddValues(false);

                    tempVector2 = GameController.SharedController().player.transform.TransformPoint(tempPosVector2 * addValue);
                    tempVector2.x += addVector.x;
                    tempVector2.z += addVector.y;
                }

                AddSpecialEnemy(specialHyena, tempVector2);

                if (extraCount == 2)
                {
                    AddSpecialEnemy(specialHyena, tempVector3);
                }
            }
            else if (extra == Constants.ExtraType.kExtraBabyWarthog || extra == Constants.ExtraType.kExtraBabyElephant || extra == Constants.ExtraType.kExtraCount)
            {
                AddSpecialEnemy(extra, extraCount, parentType);
            }

            GenerateAllEnemies();
            PlaceEnemies(true, -1);
            InvokeRepeating("PlaceRegularEnemies", 10, 10);
        }
        else
        {
            // Battles place their enemies 20 units closer.
            placementDifference -= 20;

            Constants.EnemyType battleType = Controller.GetBattleType();
            int index = 0;
            // Types without a case fall back to index 0.
            switch (battleType)
            {
                case Constants.EnemyType.kEnemyWarthog:
                    index = 0;
                    break;
                case Constants.EnemyType.kEnemyHyena:
                    index = 3;
                    break;
                case Constants.EnemyType.kEnemyRhino:
                    index = 6;
                    break;
                case Constants.EnemyType.kEnemyElephant:
                    index = 5;
                    break;
                case Constants.EnemyType.kEnemyCheetah:
                    index = 8;
                    break;
                case Constants.EnemyType.kEnemyLion:
                    index = 4;
                    break;
            }

            GenerateEnemies(index, Controller.battleEnemyCount);
            PlaceEnemies(true, Controller.battleEnemyCount);
        }
    }

    public void ReduceEnemies(Enemy enemy)
    {
        totalEnemies--;

        // Enemies with no extra go back to the pool through Reset; special ones are dropped from
        // the list and destroyed.
        if (enemy.extra == Constants.ExtraType.kExtraNone)
        {
            enemy.Reset();
        }
        else
        {
            if (enemyList.Contains(enemy))
            {
                enemyList.Remove(enemy);
                Destroy(enemy.gameObject);
            }
        }
    }

    public void StopGeneration()
    {
        CancelInvoke();
    }
}
