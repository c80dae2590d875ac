/*
 * Runs a menu for sending this game's saved data to a server and, in debug builds, for downloading
 * a save back into local storage. Init builds the list of choices. Update handles keys and dialogs
 * and moves between the main, sending and receiving states. A confirmed choice starts a JThread
 * that runs Run on a queue of HTTP chunk requests in task_. Update checks th_ each frame until the
 * thread clears it, then reads succeed_ and either reports success or offers a retry that keeps
 * the remaining queue. Draw renders the list or a progress percentage from task_ and taskMax_.
 */
using System;
using java;
using java.lang;
using java.util;
using java.io;
using kairo.common.cfg;
using kairo.unity.io;
using kairo.unity.ui;
using kairo.unity.surface;
using kairo.unity.util;
using main;
namespace form {
    /// <summary>
    /// Implements JRunnable so the transfer work in Run can happen on a separate JThread while
    /// Update and Draw keep running on the form's own calls. The worker and the form share state_,
    /// task_, recv_, taskMax_, succeed_ and th_.
    /// </summary>
    public class SpForm:MyFormBase, JRunnable {
        const int STATE_MAIN=0;
        const int STATE_SEND=1;
        const int STATE_RECV=2;
        /// <summary>
        /// Soft key label indexes per state, indexed by state_: entry 0 is STATE_MAIN with labels 0
        /// and 3, and the two zero-filled arrays serve the send and receive states.
        /// </summary>
        static readonly int[][] softLabels_={new int[]{0,3},new int[2],new int[2]};
        /// <summary>
        /// Frame counter that drives the animated dots on the progress screens.
        /// </summary>
        int frame_;
        int page_;
        string text_;
        string date_;
        bool succeed_;
        int state_;
        /// <summary>
        /// Each element is a string array: [id, label] for an empty save slot, [id, label, size,
        /// name, packed date, money] for a filled slot, and [id, label, size] for every other
        /// command.
        /// </summary>
        Vector commands_;
        /// <summary>
        /// Index of the highlighted row in commands_, moved by the keys and by touch.
        /// </summary>
        int select_;
        /// <summary>
        /// Row index copied from select_ when a transfer is confirmed, so MakeSendDataTask reads
        /// the command that was chosen.
        /// </summary>
        int send_;
        /// <summary>
        /// Non-null while a transfer thread is running; Run sets it back to null as its last step,
        /// and Update waits for that.
        /// </summary>
        JThread th_;
        /// <summary>
        /// Pending work items, removed only after each one succeeds, so a retry continues from the
        /// first chunk that failed. Send items are object arrays {bytes, file name, index}; receive
        /// items are int arrays {offset, length}.
        /// </summary>
        Vector task_;
        /// <summary>
        /// Buffer for the downloaded save, sized from the server's reported length and filled chunk
        /// by chunk.
        /// </summary>
        byte[] recv_;
        /// <summary>
        /// Task count when the queue was built; the progress percentage is measured against it.
        /// </summary>
        int taskMax_;
    
        public override string ToString(){
            return "SpForm:"+state_;
        }
        public SpForm():base(3){}
        /// <summary>
        /// Builds the error report that the "show error" command displays. When th is null, text_
        /// stays null and Init adds no such command.
        /// </summary>
        public SpForm(Exception th):base(3){
            text_=null;
            if(th!=null){
                if(Config.PTW){
                    text_="";
                }
                // Reduces the failing URL to its last path segment without the extension (a path
                // ending in page.ext gives page), followed by the error code on its own line.
                if(Http.GetErrorUrl()!=null){
                    string str=Http.GetErrorUrl();
                    int i=str.LastIndexOf('/');
                    if(i!=-1){
                        str=str.Substring(i+1);
                    }
                    i=str.LastIndexOf('.');
                    if(i!=-1){
                        str=str.Substring(0,i);
                    }
                    text_+=str+","+Http.GetErrorCode()+"\n";
                }
                // Exception text cut to start at the exception's type name, so any leading prefix
                // is dropped; ConnectionException and UIException also add their status after a
                // comma.
                string msg=""+th;
                string cls=th.GetType().Name;
                {
                    int j=cls.LastIndexOf('.');
                    if(j!=-1){
                        cls=cls.Substring(j+1);
                    }
                }
                {
                    int j=msg.IndexOf(cls);
                    if(j!=-1){
                        msg=msg.Substring(j);
                    }
                }
                if(th is ConnectionException){
                    msg+=","+((ConnectionException)th).GetStatus();
                }
                if(th is UIException){
                    msg+=","+((UIException)th).GetStatus();
                }
                text_+=msg;
            }
        }
        public override bool Init(){
            base.Init();
            ChangeState(STATE_MAIN);
            // Application types 0 and 1 get no interrupt ("auto") save rows. Type 0 also gets the
            // combined send and sizes it from the scratch pad instead of the record store.
            bool simapli=Config.APPLI_TYPE==0||Config.APPLI_TYPE==1;
            commands_=new Vector();
            // Rows are added in display order. With auto rows, the list goes auto 1, save 1, auto
            // 2, save 2, then the bulk commands.
            if(!simapli){
                AddCommand(10+0,LocalizeText("中断存档<0>","1"));
            }
            AddCommand(0+0,LocalizeText("存档<0>","1"));
            if(!simapli){
                AddCommand(10+1,LocalizeText("中断存档<0>","2"));
            }
            AddCommand(0+1,LocalizeText("存档<0>","2"));
            AddCommand(-1,"发送所有数据");
            if(Config.APPLI_TYPE==0){
                AddCommand(-2,"一起发送");
            }
            if(text_!=null){
                AddCommand(-3,"显示错误内容");
            }
            if(Config.DEBUG&&!Config.PTW){
                // The receive command is offered only when Config.DEBUG is set and Config.PTW is
                // not.
                AddCommand(-4,"接收存档");
            }
            {
                // Builds a local timestamp such as year.MM.dd_HH.mm.ss, with each part below ten
                // padded to two digits (a month of 3 becomes 03). Run sends it with every upload
                // request.
                JCalendar c=JCalendar.GetInstance();
                c.SetTime(new JDate(JSystem.CurrentTimeMillis()));
                string year=""+c.Get(JCalendar.YEAR);
                string month=""+(c.Get(JCalendar.MONTH)+1);
                if(StringEx.Length(month)==1){
                    month="0"+month;
                }
                string day=""+c.Get(JCalendar.DATE);
                if(StringEx.Length(day)==1){
                    day="0"+day;
                }
                string hour=""+c.Get(JCalendar.HOUR_OF_DAY);
                if(StringEx.Length(hour)==1){
                    hour="0"+hour;
                }
                string minute=""+c.Get(JCalendar.MINUTE);
                if(StringEx.Length(minute)==1){
                    minute="0"+minute;
                }
                string second=""+c.Get(JCalendar.SECOND);
                if(StringEx.Length(second)==1){
                    second="0"+second;
                }
                date_=""+(year+"."+month+"."+day+"_"+hour+"."+minute+"."+second)+"";
            }
            return true;
        }
		/// <summary>
		/// Adds a row to commands_. Ids 0 and 1 are save slots 1 and 2, ids 10 and 11 are auto
		/// slots 1 and 2, -1 means all data, -2 the combined send, -3 the error text and -4
		/// receive.
		/// </summary>
		internal void AddCommand(int id,string str){
            RecordStore rs=null;
            int size=0;
            if(id>=0){
                // The tens digit selects the auto set and the units digit is the slot. For id 11,
                // auto is true and slot is 1.
                bool auto=id/10==1;
                int slot=id%10;
                // Slot summaries come from the system save. Manual slots use strs 2/3 for names,
                // strs 4/5 for money and ints 14/15 for dates, and the auto slots use the AppData
                // AUTO1 bases plus slot.
                string name=apdat_.sysSave_.strs[(!auto?2:AppData.SYSSAVES_AUTO1_NAME)+slot];
                string money=apdat_.sysSave_.strs[(!auto?4:AppData.SYSSAVES_AUTO1_MONEY)+slot];
                int ymd=apdat_.sysSave_.ints[(!auto?14:AppData.SYSSAVEI_AUTO1_DATE)+slot];
                // A date of -1 marks an empty slot. Its row has no detail fields, so it is drawn
                // grey and pressing it does nothing.
                if(ymd==-1){
                    commands_.AddElement(new string[]{JString.ValueOf(id),str});
                }
                else{
                    try{
                        rs=RecordStore.OpenRecordStore(0);
                        // Record index is 1 + slot for manual saves and 3 + slot for auto saves.
                        // Any failure while opening or sizing is swallowed and leaves the size at
                        // 0.
                        size=rs.GetRecordSize((!auto?1:3)+slot);
                    }catch(Exception){}finally{
                        if(rs!=null){
                            try{
                                rs.CloseRecordStore();
                            }catch(Exception){}
                        }
                    }
                    commands_.AddElement(new string[]{JString.ValueOf(id),str,JString.ValueOf(size),name,JString.ValueOf(ymd),money});
                }
            }
            else if(id==-1){
                try{
                    // For application type 0, the size of all data is scratch pad area 0.
                    // Otherwise it is the sum of every record's size.
                    if(Config.APPLI_TYPE==0){
                        size=ScratchPad.GetSPSize(0);
                    }
                    else{
                        rs=RecordStore.OpenRecordStore(0);
                        int max=rs.GetNumRecords();
                        for(int i=0;i<max;i++){
                            size+=rs.GetRecordSize(i);
                        }
                    }
                }catch(Exception){}finally{
                    if(rs!=null){
                        try{
                            rs.CloseRecordStore();
                        }catch(Exception){}
                    }
                }
                commands_.AddElement(new string[]{JString.ValueOf(id),str,JString.ValueOf(size)});
            }
            else if(id==-2){
                try{
                    size=ScratchPad.GetSPSize(0)+ScratchPad.GetSPSize(1);
                }catch(Exception){}
                commands_.AddElement(new string[]{JString.ValueOf(id),str,JString.ValueOf(size)});
            }
            else{
                // The error and receive rows carry size -1, which Draw takes as "show no size".
                commands_.AddElement(new string[]{JString.ValueOf(id),str,JString.ValueOf(-1)});
            }
        }
        public override bool Update(){
            base.Update();
            // A dialog result is consumed once and dialog_ is cleared below. Result 0 is the first
            // button, the "是" choice.
            if(dialog_!=null){
                if(state_==STATE_MAIN&&dialog_.result_==0){
                    string[] command=(string[])commands_.ElementAt(select_);
                    int cmd=JInteger.ParseInt(command[0]);
                    send_=select_;
                    // Clearing the queue makes Run build a fresh one, either through
                    // MakeSendDataTask or the receive size query.
                    task_=null;
                    taskMax_=0;
                    if(cmd==-4){
                        ChangeState(STATE_RECV);
                    }
                    else{
                        ChangeState(STATE_SEND);
                    }
                    th_=new JThread(this);
                    th_.Start();
                }
                else if(state_==STATE_SEND||state_==STATE_RECV){
                    if(dialog_.result_==0){
                        th_=new JThread(this);
                        th_.Start();
                    }
                    else{
                        if(task_!=null){
                            task_.RemoveAllElements();
                        }
                        task_=null;
                        ChangeState(STATE_MAIN);
                    }
                }
                dialog_=null;
            }
            // Wraps before overflow; only frame_ % 16 is used.
            frame_=(frame_+1)%int.MaxValue;
            if(state_==STATE_MAIN){
                if(canvas_.CheckKeyRepeat(Canvas.K_UP)){
                    // Adding Size() before the modulo lets the selection wrap from row 0 to the
                    // last row. This and the down key divide by Size(), which assumes at least one
                    // row, and Init always adds some.
                    select_=(select_-1+commands_.Size())%commands_.Size();
                }
                else if(canvas_.CheckKeyRepeat(Canvas.K_DOWN)){
                    select_=(select_+1)%commands_.Size();
                }
                else if(canvas_.CheckKeyPulse(Canvas.K_FIRE)){
                    string[] command=(string[])commands_.ElementAt(select_);
                    // Rows with only two fields are empty slots and ignore the fire key.
                    if(command.Length>2){
                        int cmd=JInteger.ParseInt(command[0]);
                        if(cmd==-3){
                            canvas_.ImeOnBlock(text_,0,1);
                        }else{
                            if(cmd==-4){
                                ShowDialog("接收存档","是\t否");
                                return true;
                            }
                            // Each branch only opens a confirmation dialog, and the transfer
                            // starts later in Update when that dialog returns 0.
                            if(cmd==-1){
                                ShowDialog("发送所有的数据","是\t否");
                            }
                            else if(cmd==-2){
                                ShowDialog("所有一起发送","是\t否");
                            }else{
                                // The slot shown to the user is one-based, so id 10 is shown as
                                // interrupt save 1.
                                int id=(cmd%10)+1;
                                if(cmd/10==1){
                                    ShowDialog(LocalizeText("发送中断存档<0>",JString.ValueOf(id)),"是\t否");
                                }
                                else{
                                    ShowDialog(LocalizeText("发送存档<0>",JString.ValueOf(id)),"是\t否");
                                }
                            }
                            return true;
                        }
                    }
                }
                else if(apdat_.IsPushSoftLabel(3)){
                    return base.Pop();
                }
            }
            else{
                if(state_==STATE_SEND){
                    // The worker is still running, so Update waits for the next frame.
                    if(th_!=null){
                        return true;
                    }
                    if(succeed_){
                        // Clears the system-save string that MakeSendDataTask reports as err=,
                        // once an upload succeeds.
                        apdat_.sysSave_.strs[6]="";
                        try{
                            apdat_.SaveSystem();
                        }catch(Exception){}
                        Dialog dlg=new Dialog(0,"结束");
                        dlg.SetText("发送完毕。\n非常感谢您的协助。\n"+"今后也还请多多关照晨星公园。");
                        dlg.Show();
                        return base.Pop();
                    }
                    ShowDialog("出现错误，\n"+"要重新尝试吗？","是\t否");
                    return true;
                }
                else if(state_==STATE_RECV){
                    if(th_!=null){
                        return true;
                    }
                    if(succeed_){
                        try{
                            // A download that starts with "save" and has at least 7 bytes is a
                            // packed bundle. After the magic come three bytes that mirror
                            // MakeSendDataTask: a version byte, the sender's application type and
                            // the command id.
                            if(7<=recv_.Length&&recv_[0]=='s'&&recv_[1]=='a'&&recv_[2]=='v'&&recv_[3]=='e'){
                                ByteArrayInputStream bais=new ByteArrayInputStream(recv_);
                                bais.Skip(4);
                                int os=StreamUtil.ReadByte(bais);
                                int apt=StreamUtil.ReadByte(bais);
                                int save=StreamUtil.ReadByte(bais);
                                // Any slot id, manual or auto, is written to record 1. The slot 1
                                // summary in the system save is then rebuilt from the loaded
                                // Property.
                                if(0<=save){
                                    byte[] data=StreamUtil.Read(bais,true);
                                    RecordStore.WriteRecord(0,0+1,data);
                                    try{
                                        Property p=new Property(AppData.defSaveP_,AppData.defSaveI_,AppData.defSaveL_,AppData.defSaveS_,AppData.defSaveB_);
                                        p.Load(data);
                                        // The date is packed as a*10000 + b*100 + c from ints 1 to
                                        // 3. For 2, 3 and 1 it becomes 20301, which Draw shows as
                                        // year 3, month 4, week 2.
                                        apdat_.sysSave_.ints[14]=p.ints[1]*100*100+p.ints[2]*100+p.ints[3];
                                        apdat_.sysSave_.strs[4]=JString.ValueOf(p.lngs[0]);
                                        apdat_.sysSave_.strs[2]=p.strs[0];
                                        apdat_.SaveSystem();
                                    }catch(Exception){}
                                }
                                // An "all data" bundle goes to scratch pad area 0 on type 0.
                                // Otherwise it holds one block per record, read in record order.
                                if(save==-1){
                                    if(Config.APPLI_TYPE==0){
                                        byte[] data=StreamUtil.Read(bais,true);
                                        ScratchPad.WriteByteArray(0,0,data);
                                    }
                                    else{
                                        RecordStore rs=null;
                                        try{
                                            rs=RecordStore.OpenRecordStore(0);
                                            int max=rs.GetNumRecords();
                                            for(int i=0;i<max;i++){
                                                byte[] data=StreamUtil.Read(bais,true);
                                                rs.WriteRecord(i,data);
                                                // Record 0 gets its data written back, but it feeds
                                                // no slot summary.
                                                if(i==0){
                                                    continue;
                                                }
                                                // Records 1 and 2 map to manual slots 0 and 1, and
                                                // records 3 and 4 map to auto slots 0 and 1, with
                                                // (i-1)%2 giving the slot.
                                                bool auto=i==3||i==4;
                                                int slot=(i-1)%2;
                                                try{
                                                    Property p=new Property(AppData.defSaveP_,AppData.defSaveI_,AppData.defSaveL_,AppData.defSaveS_,AppData.defSaveB_);
                                                    p.Load(data);
                                                    apdat_.sysSave_.ints[(!auto?14:AppData.SYSSAVEI_AUTO1_DATE)+slot]=p.ints[1]*100*100+p.ints[2]*100+p.ints[3];
                                                    apdat_.sysSave_.strs[(!auto?4:AppData.SYSSAVES_AUTO1_MONEY)+slot]=JString.ValueOf(p.lngs[0]);
                                                    apdat_.sysSave_.strs[(!auto?2:AppData.SYSSAVES_AUTO1_NAME)+slot]=p.strs[0];
                                                }catch(Exception){
                                                    // A record that holds no game leaves its row empty.
                                                    apdat_.sysSave_.ints[(!auto?14:AppData.SYSSAVEI_AUTO1_DATE)+slot]=-1;
                                                }
                                            }
                                        }finally{
                                            if(rs!=null){
                                                rs.CloseRecordStore();
                                            }
                                            rs=null;
                                        }
                                        try{
                                            apdat_.SaveSystem();
                                        }catch(Exception){}
                                    }
                                }
                                // The combined bundle holds two blocks, one for scratch pad area 0
                                // and one for area 1, in that order.
                                if(save==-2){
                                    byte[] data=StreamUtil.Read(bais,true);
                                    ScratchPad.WriteByteArray(0,0,data);
                                    data=StreamUtil.Read(bais,true);
                                    ScratchPad.WriteByteArray(1,0,data);
                                }
                                bais.Close();
                            }
                            else{
                                // When the server reports a size of 0, Run queues no chunks and
                                // recv_ stays empty, so this shows "no file found" and returns to
                                // the menu.
                                if(recv_.Length==0){
                                    Dialog dlg=new Dialog(0,"失败");
                                    dlg.SetText("没有发现文件。");
                                    dlg.Show();
                                    ChangeState(STATE_MAIN);
                                    return true;
                                }
                                // Data without the "save" header is taken as a bare save and
                                // written to record 1, as in the single-slot case.
                                RecordStore.WriteRecord(0,0+1,recv_);
                                try{
                                    Property p=new Property(AppData.defSaveP_,AppData.defSaveI_,AppData.defSaveL_,AppData.defSaveS_,AppData.defSaveB_);
                                    p.Load(recv_);
                                    apdat_.sysSave_.ints[14]=p.ints[1]*100*100+p.ints[2]*100+p.ints[3];
                                    apdat_.sysSave_.strs[4]=JString.ValueOf(p.lngs[0]);
                                    apdat_.sysSave_.strs[2]=p.strs[0];
                                    apdat_.SaveSystem();
                                }catch(Exception){}
                            }
                        }catch(Exception){
                            ShowDialog("出现错误，\n"+"要重新尝试吗？","是\t否");
                            return true;
                        }
                        Dialog dlg2=new Dialog(0,"结束");
                        dlg2.SetText("接收完成。");
                        dlg2.Show();
                        return base.Pop();
                    }
                    ShowDialog("出现错误，\n"+"要重新尝试吗？","是\t否");
                    return true;
                }
            }
            return true;
        }
        public override void Draw(Graphics g){
            base.Draw(g);
            try{
                _draw(g);
            }finally{
                g.SetOrigin(0,0);
            }
        }
        void _draw(Graphics g){
            if(!apdat_.IsTopForm(this)){
                return;
            }
            // Vertical offset for tall screens. Five halvings equal one division by 32, so a
            // height of 400 gives 160/32 - 3 = 2, and a height of 240 gives -3.
            int oy=(view_.GetGameHeight()-240)/2/2/2/2/2-3;
            // Window height is 48 plus 35 per slot row (two lines) and 19 per single-line row. Two
            // slots plus two bulk rows give 48 + 70 + 38 = 156.
            int height=48;
            for(int i=0;i<commands_.Size();i++){
                string[] command=(string[])commands_.ElementAt(i);
                int id=JInteger.ParseInt(command[0]);
                if(id>=0){
                    height+=35;
                }else{
                    height+=19;
                }
            }
            int[] wr=null;
            try{
              // If DrawWindow throws, the same box rectangle is computed by hand, centred around y
              // 120, so the list can still be laid out.
              wr=DrawWindow(g,220,height,"发送存档",6,6,21,80,WNDFLAG_BOX);
            }catch(Exception){
              wr=new int[WNDRET_BOX_END];
              wr[WNDRET_TOP]=120-height/2+15;
              wr[WNDRET_LEFT]=10;
              wr[WNDRET_RIGHT]=wr[WNDRET_LEFT]+220;
              wr[WNDRET_BOTTOM]=wr[WNDRET_TOP]+height-15;
              wr[WNDRET_BOX_LEFT]=wr[WNDRET_LEFT]+6;
              wr[WNDRET_BOX_RIGHT]=wr[WNDRET_RIGHT]-6;
              wr[WNDRET_BOX_TOP]=wr[WNDRET_TOP]+6;
              wr[WNDRET_BOX_BOTTOM]=wr[WNDRET_BOTTOM]-21;
            }
            int x1=wr[WNDRET_BOX_LEFT]+10;
            int y1=0;
            y1=wr[WNDRET_BOX_TOP]+6;
            if(state_==STATE_MAIN){
                for(int i=0;i<commands_.Size();i++){
                    string[] command=(string[])commands_.ElementAt(i);
                    bool detail=command.Length>2;
                    int id=JInteger.ParseInt(command[0]);
                    string text=command[1];
                    int rowX=wr[WNDRET_BOX_LEFT]+10;
                    int rowWidth=wr[WNDRET_BOX_RIGHT]-wr[WNDRET_BOX_LEFT]-20;
                    int extra=0;
                    if(id>=0){
                        extra+=16;
                    }
                    if(select_==i){
                        g.SetColor(200,200,255);
                        // Slot rows use a highlight 16 pixels taller so it covers the date and
                        // money line too.
                        g.FillRect(rowX-6,y1-2+oy,rowWidth+12,16+extra);
                    }
                    // The touch id carries type 131072 in its high bits and the row index in its
                    // low bits. GetTouchValue and SetTouchValue match only the type part. The
                    // extra bottom margin stretches the touch area over a slot row's second line.
                    surface.GameView.AddTouch(g,3,rowX-6,y1-2+oy,rowWidth+12,16,131072|i,TouchOption.Create().Margin(0,0,10,10+extra));
                    if(detail){
                        g.SetColor(30,30,30);
                    }
                    else{
                        g.SetColor(128,128,128);
                    }
                    if(id>=0){
                        // An empty slot's label moves down 10 pixels so it sits in the middle of
                        // its two-line row.
                        g.DrawString(text,x1+20,y1+(!detail?10:0)+oy);
                    }
                    else{
                        g.DrawString(text,x1,y1+oy);
                    }
                    if(detail&&JInteger.ParseInt(command[2])!=-1){
                        // Size in kilobytes, rounded up: 1500 bytes shows as 2k and 0 bytes as 0k.
                        // The final argument 4 is the alignment flag used for text drawn at the
                        // right edge.
                        g.DrawString((JInteger.ParseInt(command[2])+1023)/1024+"k",wr[WNDRET_BOX_RIGHT]-10,y1+oy,4);
                    }
                    if(id>=0){
                        int x3=rowX+20+60;
                        int x2=wr[WNDRET_BOX_RIGHT]-10-24;
                        // The save name is centred between the label area and the right edge.
                        // Empty slots draw an empty string.
                        g.DrawString((!detail?"":command[3]),x3+(x2-x3)/2,y1+oy,2);
                    }
                    int sly=y1-2;
                    if(id>=0){
                        sly+=8;
                    }
                    if(id>=0){
                        y1+=16;
                        if(detail){
                            // Unpacks the date that AddCommand stored: 20301 gives 2, 3 and 1,
                            // each shown plus one.
                            int packedDate=JInteger.ParseInt(command[4]);
                            int year=packedDate/10000;
                            int month=(packedDate%10000)/100;
                            int week=packedDate%100;
                            g.SetColor(Graphics.GetColorOfRGB(30,30,30));
                            g.DrawString(LayoutFormat("10,,+2"),LocalizeText("<0>年<1>月<2>周",StringUtil.FormatString(JString.ValueOf(year+1),2,' ')+"\t"+StringUtil.FormatString(JString.ValueOf(month+1),2,' ',false)+"\t"+JString.ValueOf(week+1)),x1+24+66-72,y1+oy);
                            g.DrawString(FormatYen(JLong.ParseLong(command[5])),wr[WNDRET_BOX_RIGHT]-10,y1+oy,4);
                        }
                    }
                    // The animated selector is drawn only on the selected row and only while the
                    // form is active. Drawing or stepping errors are ignored so the list still
                    // renders.
                    if(select_==i&&Active()){
                        try{
                            apdat_.resCom_.seb[1].Draw(g,rowX-8,sly+9+oy,apdat_.resCom_.img,-1);
                        }catch(Exception){}
                        try{
                            apdat_.resCom_.seb[1].Frame();
                        }catch(Exception){}
                    }
                    // Every row but the last gets a separator line and 3 pixels of extra spacing.
                    if(i<commands_.Size()-1){
                        g.SetColor(Graphics.GetColorOfRGB(206,187,153));
                        g.DrawLine(wr[WNDRET_BOX_LEFT]+2,y1+15+oy,wr[WNDRET_BOX_RIGHT]-3,y1+15+oy,1f);
                        y1+=3;
                    }
                    y1+=16;
                }
                y1=GetBoxFooterY(wr[WNDRET_BOX_BOTTOM]);
                g.SetColor(60,100,200);
                g.DrawString("请选择要发送的内容",120,y1+oy,2);
            }
            else if(state_==STATE_SEND){
                y1=wr[WNDRET_BOX_TOP]+(wr[WNDRET_BOX_BOTTOM]-wr[WNDRET_BOX_TOP]-28)/2;
                Font f=g.GetFont(null);
                g.SetColor(30,30,30);
                string msg1=LocalizeText("数据发送中");
                string msg2="";
                // Shows 0 to 3 dots as frame_ % 16 passes 4, 8 and 12. A value of 9 runs the loop
                // for i = 4 and 8, giving two dots.
                for(int i=4;i<frame_%16;i+=4){
                    msg2+=".";
                }
                int percent=0;
                if(taskMax_!=0){
                    // Share of tasks done. With 5 tasks and 3 left, that is (5-3)*100/5 = 40%.
                    // While taskMax_ is 0 the screen shows 0%.
                    percent=(taskMax_-(task_!=null?task_.Size():0))*100/taskMax_;
                }
                g.DrawString(msg1+msg2,105-f.StringWidthF(msg1)/2,y1);
                g.DrawString(percent+"%",105+f.StringWidthF(msg1)/2+19,y1);
                msg1="请不要按下电源键";
                g.DrawString(msg1,120,y1+16,2);
            }
            else if(state_==STATE_RECV){
                y1=wr[WNDRET_BOX_TOP]+(wr[WNDRET_BOX_BOTTOM]-wr[WNDRET_BOX_TOP]-28)/2;
                Font f=g.GetFont(null);
                g.SetColor(30,30,30);
                string msg1="数据接收中";
                string msg2="";
                for(int i=4;i<frame_%16;i+=4){
                    msg2+=".";
                }
                int percent=0;
                if(taskMax_!=0){
                    percent=(taskMax_-(task_!=null?task_.Size():0))*100/taskMax_;
                }
                g.DrawString(msg1+msg2,105-f.StringWidthF(msg1)/2,y1);
                g.DrawString(percent+"%",105+f.StringWidthF(msg1)/2+19,y1);
                msg1="请不要按下电源键";
                g.DrawString(msg1,120,y1+16,2);
            }
        }
        public override bool Resume(){
            base.Resume();
            return true;
        }
        public override bool Finish(){
            base.Finish();
            return true;
        }
        /// <summary>
        /// All state changes go through here so the soft keys always match state_.
        /// </summary>
        void ChangeState(int state){
            state_=state;
            SetSoftLabel();
        }
        void SetSoftLabel(){
            // Picks the two label indexes for the current state and looks up their texts in
            // AppData.softLabels_.
            int[] sl=softLabels_[state_];
            if(sl==null){
                return;
            }
            int right=sl[0];
            int left=sl[1];
            base.SetSoftLabel(AppData.softLabels_[right],AppData.softLabels_[left],null,null);
        }
		/// <summary>
		/// When common resources are loaded, this uses the form's Push dialog. Otherwise it shows a
		/// blocking native Dialog and turns its answer into a SubForm result for Update.
		/// </summary>
		internal void ShowDialog(string text,string buttons){
            if(apdat_.resCom_!=null){
                Push(text,buttons);
            }
            else{
                int dialogType=0;
                // A tab in buttons means two choices, which selects dialog type 3.
                if(buttons.IndexOf('\t')!=-1){
                    dialogType=3;
                }
                Dialog dlg=new Dialog(dialogType,"信息");
                dlg.SetText(text);
                int result=dlg.Show();
                if(dialogType==3){
                    dialog_=new SubForm(1);
                    // A Show result of 4 becomes result_ 0, which Update treats as the first
                    // button. Every other answer becomes 1.
                    if(result==4){
                        dialog_.result_=0;
                    }else{
                        dialog_.result_=1;
                    }
                }
            }
        }
        /// <summary>
        /// Thread body. It works through task_ from the front and removes each item only after its
        /// request succeeds. Any exception sets succeed_ false and leaves the unfinished items for
        /// a retry.
        /// </summary>
        public void Run(){
            try{
                JThread.Sleep(100);
            }catch(System.Threading.ThreadAbortException){}
            try{
                if(state_==STATE_SEND){
                    string url=Config.URL_SP+"&ver="+102;
                    {
                        // On a retry task_ still holds the unsent chunks, so the data is not
                        // rebuilt.
                        if(task_==null){
                            MakeSendDataTask();
                        }
                        while(task_.Size()>0){
                            object[] tp=(object[])task_.ElementAt(0);
                            // Each upload names its part ("info" or "save"), its chunk index and
                            // the timestamp that Init made.
                            Http.Connect(url+"&file="+tp[1]+"&index="+tp[2]+"&date=("+date_+")",(byte[])tp[0],true);
                            // Drops the sent chunk's bytes before removing the item.
                            tp[0]=null;
                            task_.RemoveElementAt(0);
                        }
                    }
                }
                else if(state_==STATE_RECV){
                    string url=Config.URL_SP+"&ver="+102+"&load=save.bin";
                    int maxLen=51200;
                    if(task_==null){
                        {
                            // First asks for the total size, which comes back as decimal text. A
                            // reply that starts with "NG", or a negative number, counts as
                            // failure.
                            byte[] bytes=Http.Connect(url+"&size=1",null,false);
                            if(1<bytes.Length&&bytes[0]=='N'&&bytes[1]=='G'){
                                throw new System.IO.IOException();
                            }
                            int size=JInteger.ParseInt(JString.New(bytes));
                            if(size<0){
                                throw new System.IO.IOException();
                            }
                            task_=new Vector();
                            // Splits the download into 51200-byte ranges. A size of 120000 gives
                            // {0,51200}, {51200,51200} and {102400,16800}.
                            for(int i=0;i<size;){
                                int len=maxLen;
                                if(i+len>size){
                                    len=size-i;
                                }
                                task_.Add(new int[]{i,len});
                                i+=maxLen;
                            }
                            taskMax_=task_.Size();
                            recv_=new byte[size];
                        }
                    }
                    while(task_.Size()>0){
                        int[] tp=(int[])task_.ElementAt(0);
                        byte[] bytes=Http.Connect(url+"&pos="+tp[0]+"&len="+tp[1],null,false);
                        if(1<bytes.Length&&bytes[0]=='N'&&bytes[1]=='G'){
                            throw new System.IO.IOException();
                        }
                        // Rejects a chunk longer than requested or one that would run past recv_.
                        // A shorter chunk is accepted and the rest of its range stays zero.
                        if(bytes.Length>tp[1]||tp[0]+bytes.Length>recv_.Length){
                            throw new System.IO.IOException();
                        }
                        JSystem.Arraycopy(bytes,0,recv_,tp[0],bytes.Length);
                        task_.RemoveElementAt(0);
                    }
                }
                // Reached only when every queued request has succeeded.
                succeed_=true;
            }catch(Exception ex){
                succeed_=false;
                if(Config.PRINT){
                    Log.Info(ex);
                }
            }
            // th_ is cleared after succeed_ is set, because Update takes a null th_ as the signal
            // that succeed_ is final.
            th_=null;
        }
        /// <summary>
        /// Builds the upload queue for the row at send_: one info text item, then the binary bundle
        /// split into 51200-byte chunks. It throws if scratch pad or record store reads fail
        /// outside the guarded slot read, and Run then treats that as a failed transfer.
        /// </summary>
        internal void MakeSendDataTask(){
            string[] command=(string[])commands_.ElementAt(send_);
            int cmd=JInteger.ParseInt(command[0]);
            // Plain-text header listing the platform, the version, the stored err string and which
            // data follows.
            string info=
                "dev="+apdat_.platform_+"\n"+
                "ver"+102+"\n"+
                "err="+apdat_.sysSave_.strs[6]+"\n";
            if(cmd==-1){
                info+="system";
            }
            else if(cmd==-2){
                info+="all";
            }
            else if(cmd/10==1){
                info+="auto"+(cmd%10+1);
            }
            else{
                info+="save"+(cmd%10+1);
            }
            ByteListOutputStream blos=new ByteListOutputStream();
            // Bundle header: "save", a '0' byte, then the application type. The receive path in
            // Update reads these back as its magic, os and apt values.
            StreamUtil.WriteByte(blos,(sbyte)'s');
            StreamUtil.WriteByte(blos,(sbyte)'a');
            StreamUtil.WriteByte(blos,(sbyte)'v');
            StreamUtil.WriteByte(blos,(sbyte)'e');
            StreamUtil.WriteByte(blos,(sbyte)'0');
            StreamUtil.WriteByte(blos,(sbyte)Config.APPLI_TYPE);
            if(cmd>=0){
                bool auto=cmd/10==1;
                int slot=cmd%10;
                try{
                    byte[] data=RecordStore.ReadRecord(0,(!auto?1:3)+slot);
                    // Writes the command id, then the record as one block, with the same true flag
                    // that StreamUtil.Read is given when a bundle is received.
                    StreamUtil.WriteByte(blos,(sbyte)cmd);
                    StreamUtil.Write(blos,data,true);
                }catch(Exception ex0){
                    info+="\nfailed-read["+ex0.ToString()+"]";
                    cmd=-1;
                }
            }
            if(cmd==-1){
                StreamUtil.WriteByte(blos,(sbyte)cmd);
                if(Config.APPLI_TYPE==0){
                    // On type 0, "all data" is the whole of scratch pad area 0. Otherwise it is
                    // every record, in index order, which is the order the receive path writes
                    // them back.
                    byte[] data=ScratchPad.ReadByteArray(0,0,ScratchPad.GetSPSize(0));
                    StreamUtil.Write(blos,data,true);
                }
                else{
                    RecordStore rs=null;
                    try{
                        rs=RecordStore.OpenRecordStore(0);
                        int max=rs.GetNumRecords();
                        for(int i=0;i<max;i++){
                            StreamUtil.Write(blos,rs.ReadRecord(i),true);
                        }
                    }finally{
                        if(rs!=null){
                            rs.CloseRecordStore();
                        }
                        rs=null;
                    }
                }
            }
            if(cmd==-2){
                StreamUtil.WriteByte(blos,(sbyte)cmd);
                {
                    byte[] data=null;
                    data=ScratchPad.ReadByteArray(0,0,ScratchPad.GetSPSize(0));
                    StreamUtil.Write(blos,data,true);
                    data=null;
                    data=ScratchPad.ReadByteArray(1,0,ScratchPad.GetSPSize(1));
                    StreamUtil.Write(blos,data,true);
                }
            }
            // Chunks are numbered from 0 separately from the info item. A 120000-byte bundle makes
            // save chunks 0, 1 and 2 and a taskMax_ of 4.
            int maxLen=51200;
            task_=new Vector();
            // The info text goes first, so the server gets the description before the data.
            task_.Add(new object[]{StringEx.GetBytes(info),"info","0"});
            {
                int n=0;
                for(int i=0;i<blos.Size();){
                    int len=blos.Size()-i;
                    if(len>maxLen){
                        len=maxLen;
                    }
                    task_.Add(new object[]{blos.ToByteArray(i,len),"save",JString.ValueOf(n)});
                    i+=maxLen;
                    n++;
                }
            }
            taskMax_=task_.Size();
        }
        /// <summary>
        /// Only the high 16 bits select the touch type. For type 131072, the low bits that Draw
        /// packed are handled through select_, and other types go to the base form.
        /// </summary>
        public override int GetTouchValue(int type,int index){
            type=(int)(type&0xffff0000L);
            switch(type){
                case 131072:{
                    return select_;
                }
            }
            return base.GetTouchValue(type,index);
        }
        public override void SetTouchValue(int type,int value){
            type=(int)(type&0xffff0000L);
            switch(type){
                case 131072:{
                    select_=value;
                    return;
                }
            }
            base.SetTouchValue(type,value);
        }
        public override int GetHashCode(){
          return base.GetHashCode();
        }
    }
}
