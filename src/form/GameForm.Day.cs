/*
 * Game screen: the clock and the shop day. Time runs while the game screen is on top (no form
 * above it): fixedValues_[10] seconds a frame while the shutter is up, [11] while it is down. The
 * hour is save_.ints[4], the seconds into it save_.ints[6]; a week is one shop day, so midnight
 * turns the week (GameForm.Term.cs). At the opening hour ([12]) the player raises the shutter and opens the
 * shop; customers come until the closing hour ([13]); the shutter comes down when the last one has
 * gone.
 * A customer's visit is a script of Human's commands: from an exit to the door, in, to a rack
 * spot holding goods it wants, take them (STATE_GET), to the register queue (SCR_SHOP_ORDER);
 * Human itself goes on from there (paying, the service counter, leaving). At a rack without goods
 * (a vending machine, a bench) it only runs the rack's event and leaves.
 */
using java.util;
using main;
using game;
using data;

namespace form
{
	public partial class GameForm
	{
		// お知らせの種類: 開店・閉店
		private const int POPUP_DAY = 1;

		// 次の来客判定までのフレーム
		private int comeWait_;

		// 時計と店の一日 (毎フレーム); returns the game seconds that passed
		private int UpdateDay()
		{
			int[] ints = apdat_.save_.ints;
			int sec = apdat_.fixedValues_[ints[9] == 1 ? 10 : 11];
			ints[6] += sec;
			ints[4] += ints[6] / 3600;
			ints[6] %= 3600;
			if (ints[4] >= 24)
			{
				ints[4] -= 24;
				NextWeek();
				apdat_.ExecNews();
			}
			bool hours = apdat_.fixedValues_[12] <= ints[4] && ints[4] < apdat_.fixedValues_[13];

			// 開店・閉店 (the player's script)
			Human player = apdat_.player_;
			if (player.script_.Size() == 0 && ints[9] == 0 && hours)
			{
				apdat_.AssignCommodityToRack();
				player.AddScriptCommandShutter(true);
				player.AddScriptCommandWait(apdat_.fixedValues_[20]);
				player.AddScriptCommandOpenShop();
				apdat_.AddPopupMessage(POPUP_DAY, "开店了", 8, 32);
			}
			else if (player.script_.Size() == 0 && ints[9] == 1 && !hours && apdat_.customers_.Size() == 0)
			{
				player.AddScriptCommandShutter(false);
				apdat_.AddPopupMessage(POPUP_DAY, "关店了", 8, 32);
			}

			// 来客: every fixedValues_[14] frames, by the town's ratio, fame and the mood revision, up to
			// its maximum (and its revision)
			if (ints[9] == 1 && hours && --comeWait_ <= 0)
			{
				comeWait_ = apdat_.fixedValues_[14];
				TMap map = apdat_.maps_[ints[5]];
				if (AppData.Random(100) < map.customersRatio_ + map.GetFamous() + apdat_.GetRevise(SearchEvent.SCR_REVISE_ATMOSPHERE))
				{
					int most = map.customersMax_ + apdat_.GetRevise(SearchEvent.SCR_REVISE_MAX_CUSTOMERS);
					for (int i = 0; i < map.customersAdd_ && apdat_.customers_.Size() < most; i++)
						AddCustomer(map);
				}
			}

			// 人: the player, the inside staff, the customers
			player.Update();
			for (int i = 0; i < apdat_.workers_[0].Length; i++)
			{
				Human h = apdat_.workers_[0][i];
				if (h == null)
					continue;
				bool serving = h.state_ == Human.STATE_SERVICE_EXEC;
				h.Update();
				// 包装を終えた店員の経験値
				if (serving && h.state_ == Human.STATE_SERVICE_IDLE)
					h.AddExp(apdat_.fixedValues_[17]);
			}
			// A customer leaves the list in its own Update.
			Human[] customers = new Human[apdat_.customers_.Size()];
			for (int i = 0; i < customers.Length; i++)
				customers[i] = (Human)apdat_.customers_.ElementAt(i);
			for (int i = 0; i < customers.Length; i++)
				customers[i].Update();

			// 自動ドア: closes when nobody stands at it or beside it
			SMapChip door = (SMapChip)apdat_.shopMap_.modelTable_[26].FirstElement();
			bool near = false;
			for (int i = 0; i < customers.Length; i++)
			{
				int[] cell = apdat_.GetShopCellLocation(customers[i].x_, customers[i].y_);
				near |= cell[1] == door.yi_ && door.xi_ - 1 <= cell[0] && cell[0] <= door.xi_ + 1;
			}
			if (!near)
				ints[8] = 0;
			door.frame_ = AppData.Clamp(door.frame_ + (ints[8] == 1 ? 1 : -1), 0, 5);
			return sec;
		}

		/// <summary>
		/// A customer of the town: its job by the residents' ratios, a rack spot by the racks'
		/// come ratios among those it can use (goods of a category its job likes, or no goods at
		/// all), at a goods rack an item by job affinity and town popularity, and how many (up to
		/// buyMax_ by the town's ratio, more by the revision). Nobody comes when no rack can be used.
		/// </summary>
		private void AddCustomer(TMap map)
		{
			int[] weights = new int[map.residents_.Length];
			for (int i = 0; i < weights.Length; i++)
				weights[i] = map.residents_[i][1];
			int job = map.residents_[Pick(weights)][0];
			int[][] racks = apdat_.racks_;
			weights = new int[racks.Length];
			for (int r = 0; r < racks.Length; r++)
			{
				if (racks[r][2] == -1)
					continue;
				RackData rd = apdat_.rackData_[racks[r][2]];
				if (rd.type_ != RackData.TYPE_COMMODITY || Pick(ItemWeights(map, job, r)) != -1)
					weights[r] = rd.comeRatio_;
			}
			int rack = Pick(weights);
			if (rack == -1)
				return;
			Human c = new Human(Human.TYPE_CUSTOMER);
			c.job_ = job;
			c.resourceId_ = apdat_.jobs_[job].resourceId_[AppData.Random(apdat_.jobs_[job].resourceId_.Length)];
			c.shopId_ = 0;
			c.rackIndex_ = rack;
			bool goods = apdat_.rackData_[racks[rack][2]].type_ == RackData.TYPE_COMMODITY;
			if (goods)
			{
				c.buyItem_ = Pick(ItemWeights(map, job, rack));
				c.buyItemNum_ = 1 + apdat_.GetRevise(SearchEvent.SCR_REVISE_BUY_ITEM_NUM) + AppData.Random(AppData.ClampMin(apdat_.itemData_[c.buyItem_].buyMax_ * map.buyMaxRatio_ / 100, 1));
			}

			// 道: an exit, the door, in, beside the rack facing it
			SMap smap = apdat_.shopMap_;
			Vector exits = new Vector();
			for (int m = 10; m <= 11; m++)
			{
				for (int i = 0; i < smap.modelTable_[m].Size(); i++)
					exits.AddElement(smap.modelTable_[m].ElementAt(i));
			}
			SMapChip exit = (SMapChip)exits.ElementAt(AppData.Random(exits.Size()));
			SMapChip door = (SMapChip)smap.modelTable_[26].FirstElement();
			int[] pos = apdat_.GetShopCellCenter(exit.xi_, exit.yi_);
			c.x_ = pos[0];
			c.y_ = pos[1];
			c.MoveStart(exit.xi_, exit.yi_, door.xi_ - 1, door.yi_, Human.CUSTOMER_RAPID, false, false);
			c.AddScriptCommandAutoDoor(true);
			c.MoveStart(door.xi_ - 1, door.yi_, door.xi_ + 1, door.yi_, Human.CUSTOMER_RAPID, false, false);
			c.AddScriptCommandCustomerFlag(true);
			c.AddScriptCommandInsideShopFlag(true);
			int[] at = c.MoveStart(door.xi_ + 1, door.yi_, racks[rack][0], racks[rack][1], Human.CUSTOMER_RAPID, false, true);
			int atXi = at[0], atYi = at[1];
			c.AddScriptCommandRotate(c.GetDirect(atXi, atYi, racks[rack][0], racks[rack][1]));
			c.AddScriptCommandRackEvent();
			if (goods)
			{
				// 品物を取ってレジへ
				SMapChip regi = (SMapChip)smap.modelTable_[8].FirstElement();
				c.AddScriptCommandState(Human.STATE_GET);
				c.MoveStart(atXi, atYi, regi.xi_ - 1, regi.yi_, Human.CUSTOMER_RAPID, false, false);
				c.AddScriptCommandShopOrder();
			}
			else
			{
				c.AddScriptCommandWait(apdat_.fixedValues_[20]);
				c.AddScriptCommandLeaveRack();
				c.AddScriptCommandReturnFromShop();
			}
			apdat_.customers_.AddElement(c);
		}

		// 品物の重み: goods on the rack, by job affinity (0 = never) times the town's popularity + 1
		private int[] ItemWeights(TMap map, int job, int rack)
		{
			int[] weights = new int[apdat_.itemData_.Length];
			for (int i = 0; i < weights.Length; i++)
			{
				int category = apdat_.itemData_[i].category_;
				if (apdat_.rackStock_[rack][i] > 0)
					weights[i] = apdat_.jobs_[job].affinity_[category] * (map.popularity_[category] + 1);
			}
			return weights;
		}

		// 重み付き抽選: an index by weight, -1 when all weigh 0
		private static int Pick(int[] weights)
		{
			int total = 0;
			for (int i = 0; i < weights.Length; i++)
				total += weights[i];
			if (total <= 0)
				return -1;
			int hit = AppData.Random(total);
			for (int i = 0; i < weights.Length; i++)
			{
				hit -= weights[i];
				if (hit < 0)
					return i;
			}
			return -1;
		}
	}
}
