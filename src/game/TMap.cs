/*
 * Holds one town map: fixed parameters parsed from a tab-separated record, a grid of chips, and
 * the progress values that change during play. The constructor parses the record through _load.
 * Load then builds the chip grid and the spiral visit order cellsOrder_ around the shop. Init
 * resets progress and reveals the shop and the first initSearchNum_ cells, so Load must run before
 * Init. Serialize and Deserialize handle only progress and three bytes per chip, so Deserialize
 * expects cells_ already built by Load with the same size. The other methods derive percentages
 * and point caps from these fields.
 */
using System;

using java.io;
using java.lang;
using java.util;

using kairo.unity.util;

using data;
using main;


namespace game {

public class TMap {

    
    public   const   int  STEP_X               = 20;

    public   const   int  STEP_Y               = 10;

    /// <summary>
    /// Sets the size of every treasure array, and therefore how many values Serialize writes and
    /// Deserialize reads for treasures.
    /// </summary>
    private  const   int  TREASURE_ITEM_MAX    =  5;
    
    
    public   int      no_;

    public   int      id_;

    public   string   name_;

    public   int      view_;

    public   string   explain_;

    public   int[][]  residents_;

    public   int      removalSmile_;

    public   int      removalPrice_;

    public   int      customersMax_;

    public   int      customersAdd_;

    public   int      customersRatio_;

    public   int      treasureDifficulty_;

    public   int      publicityDifficulty_;

    public   int      searchDifficulty_;

    public   int      searchTotal_;

    public   int      initSearchNum_;

    public   int      initFamous_;

    public   int      buyMaxRatio_;

    public   int      orderSmileRatio_;

    public   int      orderEffectRatio_;

    /// <summary>
    /// When this is null during Load, each chip that has a model starts out found.
    /// </summary>
    public   TMap     preview_;

    public   int      famous_;

    public   int      searchCount_;

    public   int      searchPoint_;

    public   int      publicityPoint_;

    public   int      treasurePoint_;

    public   int[]    purchaseAffinity_;

    public   int[]    popularity_;

    public   int[]    treasureItems_;

    public   int[][]  treasurePositions_;

    public   int[]    treasureJudgSmile_;

    public   int[]    treasureEvent_;

    /// <summary>
    /// Indexed as [y][x]. A chip whose modelId_ is -1 has no model, and the spiral order skips it.
    /// </summary>
    public   TMapChip[][]  cells_;

    /// <summary>
    /// Holds {x, y} pairs in spiral order out from the shop. Load always adds the shop first, at
    /// index 0.
    /// </summary>
    public   int[][]       cellsOrder_;

    public   int      shopX_;

    public   int      shopY_;


    public TMap(int no, string src)
    {
        no_ = no;
        _load(src);
    }

    private void _load(string src)
    {
        // Tokens are read in a fixed order through idx, so the record's columns must match this
        // sequence exactly.
        string[] tk = StringUtil.Split(src, "\t");
        int idx = 0;
        id_                 = JInteger.ParseInt( tk[idx++] );
        // An id of 100 or more stops parsing here, and every later field keeps its default value.
        if (100 <= id_)
        {
            return;
        }
        name_               = tk[idx++];
        view_               = JInteger.ParseInt( tk[idx++] );
        explain_            = tk[idx++];
        // Residents are pairs joined by ampersands, each written as two comma-separated numbers. A
        // pair with fewer than two numbers would fail to index.
        string[] pairs      = StringUtil.Split(tk[idx++], "&");
        residents_          = JTool.MakeArray<int[][]>(pairs.Length, 2);
        for (int i = 0; i < pairs.Length; i++)
        {
            string[] pair    = StringUtil.Split(pairs[i], ",");
            residents_[i][0]= JInteger.ParseInt( pair[ 0 ] );
            residents_[i][1]= JInteger.ParseInt( pair[ 1 ] );
        }
        removalSmile_       = JInteger.ParseInt( tk[idx++] );
        removalPrice_       = JInteger.ParseInt( tk[idx++] );
        customersMax_       = JInteger.ParseInt( tk[idx++] );
        customersAdd_       = JInteger.ParseInt( tk[idx++] );
        customersRatio_     = JInteger.ParseInt( tk[idx++] );
        treasureDifficulty_ = JInteger.ParseInt( tk[idx++] );
        publicityDifficulty_= JInteger.ParseInt( tk[idx++] );
        searchDifficulty_   = JInteger.ParseInt( tk[idx++] );
        searchTotal_        = JInteger.ParseInt( tk[idx++] );
        initSearchNum_      = JInteger.ParseInt( tk[idx++] );
        initFamous_         = JInteger.ParseInt( tk[idx++] );
        buyMaxRatio_        = JInteger.ParseInt( tk[idx++] );
        orderSmileRatio_    = JInteger.ParseInt( tk[idx++] );
        orderEffectRatio_   = JInteger.ParseInt( tk[idx++] );
        // This list and the next are comma-separated, and their lengths come from the record, not
        // from a fixed count.
        string[] values     = StringUtil.Split(tk[idx++], ",");
        purchaseAffinity_   = new int[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            purchaseAffinity_[i] = JInteger.ParseInt( values[i] );
        }
        values              = StringUtil.Split(tk[idx++], ",");
        popularity_         = new int[values.Length];
        for (int i = 0; i < popularity_.Length; i++)
        {
            popularity_ [i] = JInteger.ParseInt( values[i] );
        }
    }


    /// <summary>
    /// Needs cells_ and cellsOrder_ from Load. First hides every chip, then reveals the shop cell
    /// and the first initSearchNum_ cells of the spiral.
    /// </summary>
    public void  Init()
    {
        AppData ap = AppData.GetInstance();
        for (int yi = 0; yi < cells_.Length; yi++)
        {
            for (int xi = 0; xi < cells_[yi].Length; xi++)
            {
                TMapChip mc =  cells_[yi][xi]; 
                mc.found_ = false;
                if (mc.modelId_ == -1)
                    continue;
                // Both range checks reduce to equality, so only the cell at (shopX_, shopY_) is
                // revealed here, and only if it has a model.
                if (shopY_ <= yi && yi <= shopY_)
                if (shopX_ <= xi && xi <= shopX_)
                {
                    FindMapChip( xi, yi );
                }
            }
        }
        searchPoint_ = 0;
        publicityPoint_ = 0;
        treasurePoint_ = 0;
        famous_ = (initFamous_);
        // A value of -1 marks an empty treasure slot or event slot.
        treasureItems_ = new int[TREASURE_ITEM_MAX];
        for (int i = 0; i < treasureItems_.Length; i++)
        {
            treasureItems_[i] = -1;
        }
        treasurePositions_ = JTool.MakeArray<int[][]>(TREASURE_ITEM_MAX, 2);
        treasureJudgSmile_ = new int[TREASURE_ITEM_MAX];
        treasureEvent_     = new int[TREASURE_ITEM_MAX];
        for (int i = 0; i < treasureEvent_.Length; i++)
        {
            treasureEvent_[i] = -1;
        }
        // Starts at index 1 because index 0 is the shop, which is already handled. initSearchNum_
        // must be smaller than cellsOrder_.Length.
        for (int i = 0; i < initSearchNum_; i++)
        {
            int[] xy = cellsOrder_[i + 1];
            FindMapChip( xy[0], xy[1] );
        }
        searchCount_ = (initSearchNum_);
    }
    

    /// <summary>
    /// The source holds h times w chip tokens separated by colons, read row by row.
    /// </summary>
    public void  Load(string src, int w, int h, int shopX, int shopY)
    {
        cells_ = JTool.MakeArray<TMapChip[][]>(h, w);
        string[] tk = StringUtil.Split(src, ":");
        int idx = 0;
        for (int y = 0; y < cells_.Length; y++)
        {
            for (int x = 0; x < cells_[y].Length; x++)
            {
                cells_[y][x] = LoadMapChip( tk[idx++], x, y );
            }
        }
        shopX_ = shopX;
        shopY_ = shopY;
        Vector vList = new Vector();
        vList.AddElement( new int[]{shopX_, shopY_} );
        int xi = shopX_;
        int yi = shopY_;
        // ix and iy are the side length of the current square ring. They start at 3 and grow by 2
        // after each ring.
        int ix = 3;
        int iy = ix;
        while (true) 
        {
            int s = vList.Size();
            int[][] xy = {new int[] {0,-1},new int[] {1,0},new int[] {0,1},new int[] {-1,0},new int[] {0,-1}};
            // Sets the step counts for the up, right, down, left and up legs. With ix 3, starting
            // at the shop (sx, sy), the legs are 1, 1, 2, 2, 2, which cover the 8 neighbours and
            // end at (sx-1, sy-1). With ix 5 the right leg becomes 3, and the legs 1, 3, 4, 4, 4
            // cover the next 16 cells.
            int[] l = {1,ix/2,iy-1,ix-1,iy-1};
            if (ix != 3)
            {
                l[1] = ix-2;
            }
            for (int i = 0; i < xy.Length; ++i)
            {
                for (int li = 0; li < l[i]; ++li)
                {
                    xi += xy[i][0];
                    yi += xy[i][1];
                    // Out-of-bounds or model-less cells are skipped, but the walker still moves,
                    // so the ring keeps its shape.
                    if (( yi < 0 || cells_.Length <= yi || 
                          xi < 0 || cells_[yi].Length <= xi || cells_[yi][xi].modelId_ == -1))
                    {
                        continue;
                    }
                    vList.AddElement( new int[]{xi, yi} );                
                }
            }
            ix += 2;
            iy += 2;
            // The loop ends at the first ring that adds no cell, so cells beyond a ring with
            // nothing to add are never put in cellsOrder_.
            if (vList.Size() == s)
            {
                break;
            }
        }
        cellsOrder_ = new int[vList.Size()][];
        for (int i = 0; i < cellsOrder_.Length; i++)
        {
            cellsOrder_[i] = (int[]) vList.ElementAt( i );
        }
    }


    /// <summary>
    /// Writes the shop position, then fame, the three point counters and the search count, then a
    /// triple for each treasure, then the positions, then every chip. Deserialize must read them in
    /// exactly this order.
    /// </summary>
    public void Serialize(OutputStream os)
    {
        StreamUtil.WriteInt( os, shopX_ );
        StreamUtil.WriteInt( os, shopY_ );
        StreamUtil.WriteInt( os, famous_ );
        StreamUtil.WriteInt( os, searchPoint_ );
        StreamUtil.WriteInt( os, publicityPoint_ );
        StreamUtil.WriteInt( os, treasurePoint_ );
        StreamUtil.WriteInt( os, searchCount_ );
        for (int i = 0; i < treasureItems_.Length; i++)
        {
            StreamUtil.WriteInt( os, treasureItems_[i] );
            StreamUtil.WriteInt( os, treasureJudgSmile_[i] );
            StreamUtil.WriteInt( os, treasureEvent_[i] );
        }
        for (int i = 0; i < treasurePositions_.Length; i++)
        {
            StreamUtil.WriteInt( os, treasurePositions_[i][0] );
            StreamUtil.WriteInt( os, treasurePositions_[i][1] );
        }
        for (int yi = 0; yi < cells_.Length; yi++)
        {
            for (int xi = 0; xi < cells_[yi].Length; xi++)
            {
                TMapChip mc = cells_[yi][xi];
                SerializeMapChip( os, mc);
            }
        }
    }


    public void Deserialize(InputStream stream)
    {
        shopX_ = StreamUtil.ReadInt(stream);
        shopY_ = StreamUtil.ReadInt(stream);
        famous_ = StreamUtil.ReadInt(stream);
        searchPoint_ = StreamUtil.ReadInt(stream);
        publicityPoint_ = StreamUtil.ReadInt(stream);
        treasurePoint_ = StreamUtil.ReadInt(stream);
        searchCount_ = StreamUtil.ReadInt(stream);
        treasureItems_ = new int[TREASURE_ITEM_MAX];
        treasureJudgSmile_ = new int[TREASURE_ITEM_MAX];
        treasureEvent_ = new int[TREASURE_ITEM_MAX];
        for (int i = 0; i < treasureItems_.Length; i++)
        {
            treasureItems_[i] = StreamUtil.ReadInt(stream);
            treasureJudgSmile_[i] = StreamUtil.ReadInt(stream);
            treasureEvent_[i] = StreamUtil.ReadInt(stream);
        }
        treasurePositions_ = JTool.MakeArray<int[][]>(TREASURE_ITEM_MAX, 2);
        for (int i = 0; i < treasureItems_.Length; i++)
        {
            treasurePositions_[i][0] = StreamUtil.ReadInt(stream);
            treasurePositions_[i][1] = StreamUtil.ReadInt(stream);
        }
        // Reads into the existing cells_, so Load must already have built a grid with the same
        // width and height.
        for (int yi = 0; yi < cells_.Length; yi++)
        {
            for (int xi = 0; xi < cells_[yi].Length; xi++)
            {
                TMapChip mc = cells_[yi][xi];
                DeserializeMapChip(stream, mc);
            }
        }
    }

    private TMapChip LoadMapChip(string src, int xi, int yi)
    {
        AppData ap = AppData.GetInstance();
        TMapChip c = new TMapChip( this, xi, yi );
        string[] tk = StringUtil.Split( src, "&" );
        // A chip token is a model id and a frame number joined by an ampersand. A model id of -1
        // means an empty cell.
        int no = JInteger.ParseInt(tk[0]);
        c.modelId_ = -1;
        c.frame_ = JInteger.ParseInt(tk[1]);
        if (no != -1)
        {
            // Stores the index of the matching model in townChipModels_, not its id.
            for (int cmi = 0; cmi < ap.townChipModels_.Length; ++cmi)
            {
                if (ap.townChipModels_[cmi].id_ == no)
                {
                    c.modelId_ = cmi;
                    break;
                }
            }
            if (c.modelId_ == -1)
            {
                // A model id with no match in townChipModels_ aborts loading and reports the map
                // name and the id.
                throw new System.Exception("not found chip model:" + name_ + "," + no);
            }
            if (preview_ == null)
            {
                c.found_ = true;
            }
        }
        return c;
    }


    private void SerializeMapChip(OutputStream os, TMapChip chip)
    {
        // Each field is stored as one signed byte, so modelId_ and frame_ must fit within -128 to
        // 127.
        StreamUtil.WriteByte(os, (sbyte) chip.modelId_);
        StreamUtil.WriteByte(os, (sbyte) chip.frame_);
        StreamUtil.WriteByte(os, (sbyte) (chip.found_ ? 1 : 0));
    }


    private void DeserializeMapChip(InputStream stream, TMapChip chip)
    {
        chip.modelId_ = StreamUtil.ReadByte(stream);
        chip.frame_ = StreamUtil.ReadByte(stream);
        chip.found_ = (StreamUtil.ReadByte(stream) == 1);
    }
    

    public void FindMapChip(int xi, int yi)
    {
        cells_[yi][xi].found_ = true;
    }


    /// <summary>
    /// Returns an integer percentage. For example, 30 of 120 gives 25.
    /// </summary>
    public int GetSearchRatio()
    {
        return (searchCount_ * 100) / searchTotal_;
    }


    public int GetAchievementRatio()
    {
        AppData ap = AppData.GetInstance();
        // Exploration makes up at most 60 points. For example, a ratio of 50 gives 30.
        int searchPart = AppData.Clamp(GetSearchRatio() * 60 / 100, 0, 60);
        int totalWeight = 0;
        int doneWeight = 0;
        for (int i = 0; i < ap.searchEvents_.Length; i++)
        {
            var searchEvent = ap.searchEvents_[i];
            // Only events for this map count. Each one adds its weight to the total, and events in
            // state 2 also add it to the done weight.
            if (searchEvent.map_ != no_)
                continue;
            int weight = searchEvent.weight_;
            totalWeight += weight;
            if (ap.searchEventsState_[i] == 2)
            {
                doneWeight += weight;
            }
        }
        // With no events for this map, the exploration part is scaled to the full range. For
        // example, 30 gives 50.
        if (totalWeight == 0)
            return AppData.ClampMax(searchPart * 100 / 60, 100);
        // Events make up at most 40 points. For example, 30 plus 5 of 10 done weight, which gives
        // 20, totals 50.
        return searchPart + AppData.ClampMax(doneWeight * 40 / totalWeight, 100);
    }


    public int GetFamous()
    {
        return famous_;
    }


    public int GetSearchPointMax()
    {
        // Integer division rounds the result down to a multiple of 100. For example, a difficulty
        // of 157 gives 3140 / 100 * 100 = 3100.
        return 20  * searchDifficulty_ / 100 * 100;
    }


    public int GetPublicityPointMax()
    {
        return 20 * publicityDifficulty_ / 100 * 100;
    }


    public int GetTreasurePointMax()
    {
        // Same rounding as the other caps, with a base of 40. For example, a difficulty of 100
        // gives 4000.
        return 40 * treasureDifficulty_ / 100 * 100;
    }
}
}
