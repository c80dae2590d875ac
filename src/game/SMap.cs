/*
 * Holds a two-layer grid of map tiles that is built from text and then written to or read back
 * from a byte stream. Load reads a header line and one line per layer, creates each SMapChip with
 * its grid position, then calls UpdateModelTable. Deserialize only refills chips that already
 * exist, so Load must run first. UpdateModelTable groups chips by model id and, for chips of model
 * 9 or 12, gathers nearby top-layer chips of model 7 into aroundItemCarpets_. Every SetModelId
 * call on a chip rebuilds that whole table.
 */
using System;
using java.io;
using java.lang;
using java.util;
using kairo.unity.util;
using data;

namespace game {

public class SMap
{
	public const int STEP_X = 30;
	public const int STEP_Y = 15;
	
	/// <summary>
	/// Indexed as [layer][row][column]; rows may differ in length because each is sized from its
	/// own text.
	/// </summary>
	public SMapChip[][][] cells_;
	public int screenX_;
	public int screenY_;
	public int boardX_;
	public int boardY_;

	public Vector[] modelTable_;



	public SMap()
	{
	}

	/// <summary>
	/// Both sizes come from layer 0 alone, so they assume its first row matches the rest.
	/// </summary>
	public int GetWidth()      { return this.cells_[0][0].Length; }
	public int GetHeight()     { return this.cells_[0].Length; }

	/// <summary>
	/// Text format: a first line "screenX,screenY,boardX,boardY", then one line per layer with rows
	/// separated by tabs and cells by commas. Each cell is written as "modelId-frame", for example
	/// "7-0".
	/// </summary>
	public void Load(String src)
	{
		String[] dataList = StringUtil.Split(src, "\n");
		
		String[] basicDataList = StringUtil.Split(dataList[0], ",");
		this.screenX_ = JInteger.ParseInt(basicDataList[0]);
		this.screenY_ = JInteger.ParseInt(basicDataList[1]);
		this.boardX_  = JInteger.ParseInt(basicDataList[2]);
		this.boardY_  = JInteger.ParseInt(basicDataList[3]);

		this.cells_ = new SMapChip[2][][];

		for (int z=0; z<this.cells_.Length; z++)
		{
			String[] yDataList = StringUtil.Split(dataList[1+z], "\t");
			this.cells_[z] = new SMapChip[yDataList.Length][];
			for (int yi=0; yi<this.cells_[z].Length; yi++)
			{
				String[] xDataList = StringUtil.Split(yDataList[yi], ",");
				this.cells_[z][yi] = new SMapChip[xDataList.Length];
				for (int xi=0; xi<this.cells_[z][yi].Length; xi++)
				{
					this.cells_[z][yi][xi] = new SMapChip(this, xi, yi);
					this.cells_[z][yi][xi].Load(xDataList[xi]);
				}
			}
		}
		this.UpdateModelTable();
	}

	/// <summary>
	/// Writes two bytes per chip in layer, row, column order, which Deserialize reads back in the
	/// same order.
	/// </summary>
	public void Serialize(OutputStream os)
	{
		for (int z=0; z<this.cells_.Length; z++)
		{
			for (int yi=0; yi<this.cells_[z].Length; yi++)
			{
				for (int xi=0; xi<this.cells_[z][yi].Length; xi++)
				{
					SMapChip chip = this.cells_[z][yi][xi];
					chip.Serialize(os);
				}
			}
		}
	}

	public void Deserialize(InputStream stream)
	{
		for (int z=0; z<this.cells_.Length; z++)
		{
			for (int yi=0; yi<this.cells_[z].Length; yi++)
			{
				for (int xi=0; xi<this.cells_[z][yi].Length; xi++)
				{
					this.cells_[z][yi][xi].Deserialize(stream);
				}
			}
		}
		this.UpdateModelTable();
	}


	/// <summary>
	/// Rebuilds the table from scratch, so any model id other than -1 must lie in 0..99.
	/// </summary>
	public void UpdateModelTable()
	{
		this.modelTable_ = new Vector[100];
		for (int i=0; i<this.modelTable_.Length; i++)
			this.modelTable_[i] = new Vector();

		for (int z=0; z<this.cells_.Length; z++)
		{
			for (int yi=0; yi<this.cells_[z].Length; yi++)
			{
				for (int xi=0; xi<this.cells_[z][yi].Length; xi++)
				{
					SMapChip chip = this.cells_[z][yi][xi];
					if (chip.GetModelId() != -1)
					{
						this.modelTable_[ chip.GetModelId() ].AddElement(chip);
					}
				}
			}
		}

		// Only chips of models 9 and 12 get an aroundItemCarpets_ list; every other chip keeps its
		// previous value.
		int[] chipModelIds = new int[]{ 9, 12 };
		for (int barberIndex=0; barberIndex<chipModelIds.Length; barberIndex++)
		{
			for (int barberListIndex=0; barberListIndex<this.modelTable_[ chipModelIds[barberIndex] ].Size(); barberListIndex++)
			{
				SMapChip barber = (SMapChip)(this.modelTable_[ chipModelIds[barberIndex] ].ElementAt(barberListIndex));
				Vector carpets = new Vector();
				carpets.AddElement(barber);
				// Chairs whose right-hand top-layer neighbour has model 16 collect carpets
				// scanning left to right and top to bottom; all others scan right to left and
				// bottom to top; a chair in the last column has no such neighbour. The chair's own
				// tile stays at index 0 in either case.
				if ((barber.xi_)+1 < this.cells_[1][barber.yi_].Length && this.cells_[1][barber.yi_][(barber.xi_)+1].GetModelId() == 16)
				{
					// The outer loop runs over columns, so a chip at (5,3) checks x=4 with y=2..4,
					// then x=5, then x=6. Its own top-layer cell is included in the scan.
					for (int tmpX=barber.xi_-1; tmpX<=barber.xi_+1; tmpX++)
					for (int tmpY=barber.yi_-1; tmpY<=barber.yi_+1; tmpY++)
					{
						if (tmpY < 0 || this.cells_[1].Length <= tmpY)  continue;
						if (tmpX < 0 || this.cells_[1][tmpY].Length <= tmpX)  continue;
						if (this.cells_[1][tmpY][tmpX].GetModelId() == 7)
						{
							carpets.AddElement(this.cells_[1][tmpY][tmpX]);
						}
					}
				}
				else
				{
					for (int tmpX=barber.xi_+1; tmpX>=barber.xi_-1; tmpX--)
					for (int tmpY=barber.yi_+1; tmpY>=barber.yi_-1; tmpY--)
					{
						if (tmpY < 0 || this.cells_[1].Length <= tmpY)  continue;
						if (tmpX < 0 || this.cells_[1][tmpY].Length <= tmpX)  continue;
						if (this.cells_[1][tmpY][tmpX].GetModelId() == 7)
						{
							carpets.AddElement(this.cells_[1][tmpY][tmpX]);
						}
					}
				}
				// Copies the Vector into a typed array, so it always has at least one element, the
				// chip itself.
				barber.aroundItemCarpets_ = new SMapChip[carpets.Size()];
				for (int carpetIndex=0; carpetIndex<carpets.Size(); carpetIndex++)
				{
					barber.aroundItemCarpets_[carpetIndex] = (SMapChip)(carpets.ElementAt(carpetIndex));
				}
			}
		}
	}
}	// end of class SMap



public class SMapChip
{
	private SMap       parent_;
	private int        modelId_;

	public int         xi_;
	public int         yi_;
	public int         frame_;
	public SMapChip[]  aroundItemCarpets_;

	public SMapChip(SMap parent, int xi, int yi)
	{
		this.parent_ = parent;
		this.xi_ = xi;
		this.yi_ = yi;
	}

	public void Load(String src)
	{
		String[] dataList = StringUtil.Split(src, "-");
		this.modelId_ = JInteger.ParseInt(dataList[0]);
		this.frame_  = JInteger.ParseInt(dataList[1]);
	}

	public void Serialize(OutputStream os)
	{
		// Each value is cut to one signed byte, so -1 is stored as 0xFF and values beyond
		// -128..127 do not survive.
		StreamUtil.WriteByte(os, (sbyte)(this.modelId_));
		StreamUtil.WriteByte(os, (sbyte)(this.frame_));
	}

	public void Deserialize(InputStream stream)
	{
		this.modelId_  = StreamUtil.ReadByte(stream);
		this.frame_    = StreamUtil.ReadByte(stream);
	}

	public int GetModelId()
	{
		return this.modelId_;
	}
	
	public SChipModel GetModel()
	{
		// -1 marks an empty cell; any other id indexes the shared shop chip model array.
		if (this.modelId_ == -1)  return null;
		return main.AppData.GetInstance().shopChipModels_[this.modelId_];
	}

	public void SetModelId(int modelId)
	{
		// Changing one id rescans the whole map, because both the table and the carpet lists
		// depend on it.
		this.modelId_ = modelId;
		this.parent_.UpdateModelTable();
	}




}	// end of class SMapChip


}   // end of namespace game
