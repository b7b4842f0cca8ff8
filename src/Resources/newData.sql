-- The game's base database. Build: cd src/Resources && rm -f newData.bytes && sqlite3 newData.bytes < newData.sql
-- s_loadScreen copies Resources/newData (newData.bytes) to persistentDataPath/newData.db on first start.
-- s_mainCamera creates user_Category, inapp_history, special_edition and extraTable itself: they are not here.
-- Column types follow the readers (Mono.Data.Sqlite: GetInt32 needs INTEGER, GetFloat takes REAL or INTEGER,
-- GetString needs TEXT).

-- One row per level of the 8 labs of 20 levels (s_mainCamera.lastLevel = 160). id = levelNo; the code reads
-- the levels by id (s_level_lock, s_level_complete...) and mlist_zombie[level - 1] (s_mainCamera.getZombieCount).
-- status: 1 unlocked, 0 locked. levelTime/levelBestTime are read with GetFloat. levelZombies: the zombies the
-- level needs (its targets), out of scr_MC_Play.ALLOWED_ZOMBIE = 12.
CREATE TABLE levelInfo (
	id INTEGER PRIMARY KEY NOT NULL,
	levelNo INTEGER NOT NULL DEFAULT (0),
	totalRetry INTEGER NOT NULL DEFAULT (0),
	levelScore INTEGER NOT NULL DEFAULT (0),
	levelTime REAL NOT NULL DEFAULT (0),
	levelBestTime REAL NOT NULL DEFAULT (0),
	totalStar INTEGER NOT NULL DEFAULT (0),
	gameMode INTEGER NOT NULL DEFAULT (0),
	status INTEGER NOT NULL DEFAULT (0),
	levelZombies INTEGER NOT NULL DEFAULT (0)
);

-- lab 1: levels 1-20
INSERT INTO levelInfo (id,levelNo,totalRetry,levelScore,levelTime,levelBestTime,totalStar,gameMode,status,levelZombies) VALUES
(1,1,0,0,0.0,0.0,0,0,1,1),(2,2,0,0,0.0,0.0,0,0,0,1),(3,3,0,0,0.0,0.0,0,0,0,1),(4,4,0,0,0.0,0.0,0,0,0,1),(5,5,0,0,0.0,0.0,0,0,0,1),
(6,6,0,0,0.0,0.0,0,0,0,1),(7,7,0,0,0.0,0.0,0,0,0,1),(8,8,0,0,0.0,0.0,0,0,0,2),(9,9,0,0,0.0,0.0,0,0,0,2),(10,10,0,0,0.0,0.0,0,0,0,2),
(11,11,0,0,0.0,0.0,0,0,0,2),(12,12,0,0,0.0,0.0,0,0,0,2),(13,13,0,0,0.0,0.0,0,0,0,2),(14,14,0,0,0.0,0.0,0,0,0,2),(15,15,0,0,0.0,0.0,0,0,0,3),
(16,16,0,0,0.0,0.0,0,0,0,3),(17,17,0,0,0.0,0.0,0,0,0,3),(18,18,0,0,0.0,0.0,0,0,0,3),(19,19,0,0,0.0,0.0,0,0,0,3),(20,20,0,0,0.0,0.0,0,0,0,3);
-- lab 2: levels 21-40
INSERT INTO levelInfo (id,levelNo,totalRetry,levelScore,levelTime,levelBestTime,totalStar,gameMode,status,levelZombies) VALUES
(21,21,0,0,0.0,0.0,0,0,0,1),(22,22,0,0,0.0,0.0,0,0,0,1),(23,23,0,0,0.0,0.0,0,0,0,1),(24,24,0,0,0.0,0.0,0,0,0,1),(25,25,0,0,0.0,0.0,0,0,0,1),
(26,26,0,0,0.0,0.0,0,0,0,1),(27,27,0,0,0.0,0.0,0,0,0,1),(28,28,0,0,0.0,0.0,0,0,0,2),(29,29,0,0,0.0,0.0,0,0,0,2),(30,30,0,0,0.0,0.0,0,0,0,2),
(31,31,0,0,0.0,0.0,0,0,0,2),(32,32,0,0,0.0,0.0,0,0,0,2),(33,33,0,0,0.0,0.0,0,0,0,2),(34,34,0,0,0.0,0.0,0,0,0,2),(35,35,0,0,0.0,0.0,0,0,0,3),
(36,36,0,0,0.0,0.0,0,0,0,3),(37,37,0,0,0.0,0.0,0,0,0,3),(38,38,0,0,0.0,0.0,0,0,0,3),(39,39,0,0,0.0,0.0,0,0,0,3),(40,40,0,0,0.0,0.0,0,0,0,3);
-- lab 3: levels 41-60
INSERT INTO levelInfo (id,levelNo,totalRetry,levelScore,levelTime,levelBestTime,totalStar,gameMode,status,levelZombies) VALUES
(41,41,0,0,0.0,0.0,0,0,0,2),(42,42,0,0,0.0,0.0,0,0,0,2),(43,43,0,0,0.0,0.0,0,0,0,2),(44,44,0,0,0.0,0.0,0,0,0,2),(45,45,0,0,0.0,0.0,0,0,0,2),
(46,46,0,0,0.0,0.0,0,0,0,2),(47,47,0,0,0.0,0.0,0,0,0,2),(48,48,0,0,0.0,0.0,0,0,0,3),(49,49,0,0,0.0,0.0,0,0,0,3),(50,50,0,0,0.0,0.0,0,0,0,3),
(51,51,0,0,0.0,0.0,0,0,0,3),(52,52,0,0,0.0,0.0,0,0,0,3),(53,53,0,0,0.0,0.0,0,0,0,3),(54,54,0,0,0.0,0.0,0,0,0,3),(55,55,0,0,0.0,0.0,0,0,0,4),
(56,56,0,0,0.0,0.0,0,0,0,4),(57,57,0,0,0.0,0.0,0,0,0,4),(58,58,0,0,0.0,0.0,0,0,0,4),(59,59,0,0,0.0,0.0,0,0,0,4),(60,60,0,0,0.0,0.0,0,0,0,4);
-- lab 4: levels 61-80
INSERT INTO levelInfo (id,levelNo,totalRetry,levelScore,levelTime,levelBestTime,totalStar,gameMode,status,levelZombies) VALUES
(61,61,0,0,0.0,0.0,0,0,0,2),(62,62,0,0,0.0,0.0,0,0,0,2),(63,63,0,0,0.0,0.0,0,0,0,2),(64,64,0,0,0.0,0.0,0,0,0,2),(65,65,0,0,0.0,0.0,0,0,0,2),
(66,66,0,0,0.0,0.0,0,0,0,2),(67,67,0,0,0.0,0.0,0,0,0,2),(68,68,0,0,0.0,0.0,0,0,0,3),(69,69,0,0,0.0,0.0,0,0,0,3),(70,70,0,0,0.0,0.0,0,0,0,3),
(71,71,0,0,0.0,0.0,0,0,0,3),(72,72,0,0,0.0,0.0,0,0,0,3),(73,73,0,0,0.0,0.0,0,0,0,3),(74,74,0,0,0.0,0.0,0,0,0,3),(75,75,0,0,0.0,0.0,0,0,0,4),
(76,76,0,0,0.0,0.0,0,0,0,4),(77,77,0,0,0.0,0.0,0,0,0,4),(78,78,0,0,0.0,0.0,0,0,0,4),(79,79,0,0,0.0,0.0,0,0,0,4),(80,80,0,0,0.0,0.0,0,0,0,4);
-- lab 5: levels 81-100
INSERT INTO levelInfo (id,levelNo,totalRetry,levelScore,levelTime,levelBestTime,totalStar,gameMode,status,levelZombies) VALUES
(81,81,0,0,0.0,0.0,0,0,0,3),(82,82,0,0,0.0,0.0,0,0,0,3),(83,83,0,0,0.0,0.0,0,0,0,3),(84,84,0,0,0.0,0.0,0,0,0,3),(85,85,0,0,0.0,0.0,0,0,0,3),
(86,86,0,0,0.0,0.0,0,0,0,3),(87,87,0,0,0.0,0.0,0,0,0,3),(88,88,0,0,0.0,0.0,0,0,0,4),(89,89,0,0,0.0,0.0,0,0,0,4),(90,90,0,0,0.0,0.0,0,0,0,4),
(91,91,0,0,0.0,0.0,0,0,0,4),(92,92,0,0,0.0,0.0,0,0,0,4),(93,93,0,0,0.0,0.0,0,0,0,4),(94,94,0,0,0.0,0.0,0,0,0,4),(95,95,0,0,0.0,0.0,0,0,0,5),
(96,96,0,0,0.0,0.0,0,0,0,5),(97,97,0,0,0.0,0.0,0,0,0,5),(98,98,0,0,0.0,0.0,0,0,0,5),(99,99,0,0,0.0,0.0,0,0,0,5),(100,100,0,0,0.0,0.0,0,0,0,5);
-- lab 6: levels 101-120
INSERT INTO levelInfo (id,levelNo,totalRetry,levelScore,levelTime,levelBestTime,totalStar,gameMode,status,levelZombies) VALUES
(101,101,0,0,0.0,0.0,0,0,0,3),(102,102,0,0,0.0,0.0,0,0,0,3),(103,103,0,0,0.0,0.0,0,0,0,3),(104,104,0,0,0.0,0.0,0,0,0,3),(105,105,0,0,0.0,0.0,0,0,0,3),
(106,106,0,0,0.0,0.0,0,0,0,3),(107,107,0,0,0.0,0.0,0,0,0,3),(108,108,0,0,0.0,0.0,0,0,0,4),(109,109,0,0,0.0,0.0,0,0,0,4),(110,110,0,0,0.0,0.0,0,0,0,4),
(111,111,0,0,0.0,0.0,0,0,0,4),(112,112,0,0,0.0,0.0,0,0,0,4),(113,113,0,0,0.0,0.0,0,0,0,4),(114,114,0,0,0.0,0.0,0,0,0,4),(115,115,0,0,0.0,0.0,0,0,0,5),
(116,116,0,0,0.0,0.0,0,0,0,5),(117,117,0,0,0.0,0.0,0,0,0,5),(118,118,0,0,0.0,0.0,0,0,0,5),(119,119,0,0,0.0,0.0,0,0,0,5),(120,120,0,0,0.0,0.0,0,0,0,5);
-- lab 7: levels 121-140
INSERT INTO levelInfo (id,levelNo,totalRetry,levelScore,levelTime,levelBestTime,totalStar,gameMode,status,levelZombies) VALUES
(121,121,0,0,0.0,0.0,0,0,0,4),(122,122,0,0,0.0,0.0,0,0,0,4),(123,123,0,0,0.0,0.0,0,0,0,4),(124,124,0,0,0.0,0.0,0,0,0,4),(125,125,0,0,0.0,0.0,0,0,0,4),
(126,126,0,0,0.0,0.0,0,0,0,4),(127,127,0,0,0.0,0.0,0,0,0,4),(128,128,0,0,0.0,0.0,0,0,0,5),(129,129,0,0,0.0,0.0,0,0,0,5),(130,130,0,0,0.0,0.0,0,0,0,5),
(131,131,0,0,0.0,0.0,0,0,0,5),(132,132,0,0,0.0,0.0,0,0,0,5),(133,133,0,0,0.0,0.0,0,0,0,5),(134,134,0,0,0.0,0.0,0,0,0,5),(135,135,0,0,0.0,0.0,0,0,0,6),
(136,136,0,0,0.0,0.0,0,0,0,6),(137,137,0,0,0.0,0.0,0,0,0,6),(138,138,0,0,0.0,0.0,0,0,0,6),(139,139,0,0,0.0,0.0,0,0,0,6),(140,140,0,0,0.0,0.0,0,0,0,6);
-- lab 8: levels 141-160
INSERT INTO levelInfo (id,levelNo,totalRetry,levelScore,levelTime,levelBestTime,totalStar,gameMode,status,levelZombies) VALUES
(141,141,0,0,0.0,0.0,0,0,0,4),(142,142,0,0,0.0,0.0,0,0,0,4),(143,143,0,0,0.0,0.0,0,0,0,4),(144,144,0,0,0.0,0.0,0,0,0,4),(145,145,0,0,0.0,0.0,0,0,0,4),
(146,146,0,0,0.0,0.0,0,0,0,4),(147,147,0,0,0.0,0.0,0,0,0,4),(148,148,0,0,0.0,0.0,0,0,0,5),(149,149,0,0,0.0,0.0,0,0,0,5),(150,150,0,0,0.0,0.0,0,0,0,5),
(151,151,0,0,0.0,0.0,0,0,0,5),(152,152,0,0,0.0,0.0,0,0,0,5),(153,153,0,0,0.0,0.0,0,0,0,5),(154,154,0,0,0.0,0.0,0,0,0,5),(155,155,0,0,0.0,0.0,0,0,0,6),
(156,156,0,0,0.0,0.0,0,0,0,6),(157,157,0,0,0.0,0.0,0,0,0,6),(158,158,0,0,0.0,0.0,0,0,0,6),(159,159,0,0,0.0,0.0,0,0,0,6),(160,160,0,0,0.0,0.0,0,0,0,6);

-- The boosts offered on a level's boost screen (s_levelPower.get_data: "select * from levelPowers where
-- leveId = N ORDER BY powerId", read by index: 2 powerId, 3 qty, 4 price (GetFloat), 5 unit, 6 gamePrice,
-- 7 gameUnit). powerId: 1 trajectory, 2 magnet, 4 ghost zombie, 5 tap & remove, 7 level skip.
-- unit / gameUnit: 1 coins, 2 gems; price buys the boost before the level, gamePrice (gems) during it.
-- A boost is listed from the level that introduces it (s_levelPower.showPopUp: 8, 14, 32, 40; the skip at 20,
-- s_mainCamera.unlockStatus); s_touch_handler.AddPowerValues adds the earlier levels once it is unlocked.
-- Prices rise after level 25 (as in AddPowerValues) and after level 150 (as in s_mainCamera.addNew_powerValues
-- with LevelValues.xml). Special-mode (Halloween) levels use level 41's boosts.
CREATE TABLE levelPowers (
	id INTEGER PRIMARY KEY NOT NULL,
	leveId INTEGER NOT NULL DEFAULT (0),
	powerId INTEGER NOT NULL DEFAULT (0),
	qty INTEGER NOT NULL DEFAULT (0),
	price REAL NOT NULL DEFAULT (0),
	unit INTEGER NOT NULL DEFAULT (0),
	gamePrice INTEGER NOT NULL DEFAULT (0),
	gameUnit INTEGER NOT NULL DEFAULT (0)
);

INSERT INTO levelPowers (leveId,powerId,qty,price,unit,gamePrice,gameUnit)
WITH RECURSIVE
	level(n) AS (SELECT 1 UNION ALL SELECT n + 1 FROM level WHERE n < 160),
	boost(powerId, fromLevel, price, unit, gamePrice, gameUnit, rise) AS (VALUES
		(1,  8, 250, 1,  3, 2, 20),
		(2, 14,   5, 2,  7, 2,  1),
		(7, 20,   8, 2, 10, 2,  1),
		(4, 32, 300, 1,  3, 2, 20),
		(5, 40, 350, 1,  4, 2, 20))
SELECT n, powerId, 1, price + rise * ((n > 25) + (n > 150)), unit, gamePrice + (n > 25) + (n > 150), gameUnit
FROM level JOIN boost ON n >= fromLevel
ORDER BY n, powerId;

-- The goals (achievements). s_mainCamera.getNotCompletedCount and s_touch_handler.fillNewData read
-- "SELECT * FROM goalInfo where status = 0 ORDER BY priority ASC LIMIT 4" by index into goals(): 0 id,
-- 1 name, 2 shortName, 3 rewardUnit, 4 rewardQty, 5 status, 6 dateCompleted (GetString), 7 priority,
-- 8 limit, 9 title, 10 goalAchId (named in s_notintroducedGoal). Columns 8 and 9 are only read by index;
-- their names here are goalLimit and goalTitle. rewardUnit: 1 coins, 2 gems, 3 energy (s_goal_prefab).
-- shortName is what the game's code tests (scr_Saw, s_level_complete, s_mainCamera...); the number in a
-- GP_KT<n> goal is the zombie type. dateCompleted is '' until s_goal_prefab / s_notintroducedGoal set it.
-- episodStar1 must be id 40 (Scroller.onGo_click sends updateGoalData 40).
CREATE TABLE goalInfo (
	id INTEGER PRIMARY KEY NOT NULL,
	name TEXT NOT NULL DEFAULT (''),
	shortName TEXT NOT NULL DEFAULT (''),
	rewardUnit INTEGER NOT NULL DEFAULT (1),
	rewardQty INTEGER NOT NULL DEFAULT (0),
	status INTEGER NOT NULL DEFAULT (0),
	dateCompleted TEXT NOT NULL DEFAULT (''),
	priority INTEGER NOT NULL DEFAULT (0),
	goalLimit INTEGER NOT NULL DEFAULT (1),
	goalTitle TEXT NOT NULL DEFAULT (''),
	goalAchId TEXT NOT NULL DEFAULT ('')
);

INSERT INTO goalInfo (id,name,shortName,rewardUnit,rewardQty,status,dateCompleted,priority,goalLimit,goalTitle,goalAchId) VALUES
(1,'Kill 25 Zombies','GP_Kill_25',1,250,0,'',1,25,'Zombie Slayer','CgkIzr0goal01'),
(2,'Scroll Through The Labs','scrollLab',1,100,0,'',2,1,'Explorer','CgkIzr0goal02'),
(3,'Get 10 Headshots','GP_HS_10',1,300,0,'',3,10,'Sharp Shooter','CgkIzr0goal03'),
(4,'Launch The Game 15 Times','gameLoad15',2,2,0,'',4,15,'Regular','CgkIzr0goal04'),
(5,'Kill 20 Zombies With Saws','GP_Saw_20',1,300,0,'',5,20,'Saw Master','CgkIzr0goal05'),
(6,'Collect 5,000 Coins','coinsCollect5000',2,2,0,'',6,5000,'Coin Collector','CgkIzr0goal06'),
(7,'Spin The Daily Spin 3 Times','dailySpinCount',1,300,0,'',7,3,'Spinner','CgkIzr0goal07'),
(8,'Select All Boosts Before A Level','selectAllPower',1,500,0,'',8,1,'Fully Boosted','CgkIzr0goal08'),
(9,'Get 3 Stars On 5 Levels In A Row','3stars',2,3,0,'',9,5,'Star Streak','CgkIzr0goal09'),
(10,'Use 20 Energy','energyuse20',1,400,0,'',10,20,'Energetic','CgkIzr0goal10'),
(11,'Spill 1,000 Litres Of Zombie Blood','GP_Litre_1000',1,500,0,'',11,1000,'Blood Bath','CgkIzr0goal11'),
(12,'Spend 2,000 Coins','coinsSpend2000',1,300,0,'',12,2000,'Shopper','CgkIzr0goal12'),
(13,'Use The Trajectory Boost 5 Times','GP_TRJ_5',1,400,0,'',13,5,'Aim Assist','CgkIzr0goal13'),
(14,'Beat Your High Score 5 Times','breakHiScore',1,500,0,'',14,5,'Record Breaker','CgkIzr0goal14'),
(15,'Kill 20 Type 2 Zombies','GP_KT2',1,400,0,'',15,20,'Hunter','CgkIzr0goal15'),
(16,'Use The Magnet Boost 7 Times','GP_Mgt_7',1,400,0,'',16,7,'Magnetic','CgkIzr0goal16'),
(17,'Break 25 Glass Panes With Zombies','GP_Glass_25',1,400,0,'',17,25,'Glass Breaker','CgkIzr0goal17'),
(18,'Rescue 5 Levels With A Second Chance','rescue5',2,2,0,'',18,5,'Rescuer','CgkIzr0goal18'),
(19,'Refill Your Energy 2 Times','energyRefill2',1,300,0,'',19,2,'Recharged','CgkIzr0goal19'),
(20,'Spend 5 Gems','gemsSpend5',1,500,0,'',20,5,'Gem Spender','CgkIzr0goal20'),
(21,'Bounce 80 Zombies On Springs','GP_Spring_80',1,500,0,'',21,80,'Bouncer','CgkIzr0goal21'),
(22,'Cut 500 Zombie Parts','GP_ZParts_500',1,600,0,'',22,500,'Butcher','CgkIzr0goal22'),
(23,'Skip 3 Levels','GP_Skip_3',1,300,0,'',23,3,'Skipper','CgkIzr0goal23'),
(24,'Kill 35 Zombies With Gear Wheels','GP_GW_35',1,500,0,'',24,35,'Gear Head','CgkIzr0goal24'),
(25,'Kill 35 Zombies With The Guillotine','GP_Guil_35',1,500,0,'',25,35,'Executioner','CgkIzr0goal25'),
(26,'Electrocute 75 Zombies','GP_ES_75',1,600,0,'',26,75,'Shocker','CgkIzr0goal26'),
(27,'Blow Up 30 Zombies With Landmines','GP_LM_30',1,500,0,'',27,30,'Demolition','CgkIzr0goal27'),
(28,'Break 20 Wooden Boxes','GP_WB_20',1,400,0,'',28,20,'Box Breaker','CgkIzr0goal28'),
(29,'Win 500 Coins On The Daily Spin','dailySpinCoin500',2,2,0,'',29,500,'Lucky Spin','CgkIzr0goal29'),
(30,'Use The Ghost Zombie Boost 10 Times','GP_Ghost_10',1,500,0,'',30,10,'Ghost Buster','CgkIzr0goal30'),
(31,'Collect 10,000 Coins','coinsCollect10000',2,3,0,'',31,10000,'Coin Hoarder','CgkIzr0goal31'),
(32,'Use The Tap & Remove Boost 7 Times','GP_TTR_7',1,500,0,'',32,7,'Remover','CgkIzr0goal32'),
(33,'Use 50 Energy','energyuse50',2,3,0,'',33,50,'Tireless','CgkIzr0goal33'),
(34,'Shoot 500 Zombies','GP_SootZ_500',2,5,0,'',34,500,'Cannoneer','CgkIzr0goal34'),
(35,'Win 5 Gems On The Daily Spin','gemsWinDailySpin',1,500,0,'',35,5,'Gem Winner','CgkIzr0goal35'),
(36,'Land On Unlucky 7 Times In The Daily Spin','unlucky7',2,2,0,'',36,7,'Unlucky','CgkIzr0goal36'),
(37,'Use 2 Different Boosts In A Level','GP_Any_Power_2',1,500,0,'',37,2,'Combo','CgkIzr0goal37'),
(38,'Complete A Level Killing Only Different Zombies','GP_LC_DifZ',1,600,0,'',38,1,'Variety','CgkIzr0goal38'),
(39,'Spend 15 Gems','gemsSpend15',1,800,0,'',39,15,'Big Spender','CgkIzr0goal39'),
(40,'Collect All 60 Stars In Lab 1','episodStar1',2,5,0,'',40,60,'Lab 1 Master','CgkIzr0goal40'),
(41,'Score 400,000 In Lab 1','episodScore1',2,3,0,'',41,400000,'Lab 1 Scorer','CgkIzr0goal41'),
(42,'Score 5,555 Or More On Level 55','hiScore55',2,3,0,'',42,1,'Fives','CgkIzr0goal42'),
(43,'Score 9,999 Or More On Level 99','hiScore99',2,5,0,'',43,1,'Nines','CgkIzr0goal43'),
(44,'Spend 10,000 Coins','coinsSpend10000',2,3,0,'',44,10000,'Spendthrift','CgkIzr0goal44'),
(45,'Save 75 Zombies','GP_SaveZ_Weapons_75',1,600,0,'',45,75,'Saviour','CgkIzr0goal45'),
(46,'Complete 10 Levels Using All 12 Zombies','GP_LC12Z_10',1,600,0,'',46,10,'Full Load','CgkIzr0goal46'),
(47,'Complete A Level Using Exactly 2 Boosts','GP_LC_Exact_Power_2',1,500,0,'',47,2,'Precise','CgkIzr0goal47'),
(48,'Use The Sticky Boost 7 Times','GP_Sticky_7',1,500,0,'',48,7,'Sticky','CgkIzr0goal48'),
(49,'Use A Zombie Pack','GP_ZP_USE',1,300,0,'',49,1,'Reinforcements','CgkIzr0goal49'),
(50,'Shoot 20 Zombie Pack Zombies','GP_ZP_20',1,500,0,'',50,20,'Pack Leader','CgkIzr0goal50'),
(51,'Drop 5 Zombies Weapons','GP_DrpZombieWeapons_5',1,400,0,'',51,5,'Disarmer','CgkIzr0goal51'),
(52,'Kill 30 Zombies With Axes','GP_AXE_30',1,500,0,'',52,30,'Axeman','CgkIzr0goal52'),
(53,'Kill 50 Zombies With Scissors','GP_SCI_50',1,600,0,'',53,50,'Snipper','CgkIzr0goal53'),
(54,'Blow 75 Zombies With Fans','GP_Fan_75',1,600,0,'',54,75,'Windy','CgkIzr0goal54'),
(55,'Pull 25 Zombies Into Gravity Holes','GP_RH_25',1,500,0,'',55,25,'Gravity','CgkIzr0goal55'),
(56,'Send 60 Zombies Into Black Holes','GP_BH_60',1,600,0,'',56,60,'Event Horizon','CgkIzr0goal56'),
(57,'Kill 30 Zombies With Pump Boxes','GP_PBZ_30',1,500,0,'',57,30,'Pumped','CgkIzr0goal57'),
(58,'Use As Many Zombies As Weapons On 3 Levels','GP_LC_Z=W_3',2,3,0,'',58,3,'Perfect Aim','CgkIzr0goal58');
