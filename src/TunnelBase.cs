/*
 * TunnelBase holds one PLC and one reader, both built from a TunnelConfig in its constructor. It
 * opens them and drives the reader from PLC status on a background thread. Start launches that
 * thread, which polls the PLC about every 50 ms and raises PlcStateChanged when the status
 * changes. In auto mode the thread starts the reader when the Shield flag rises, after the
 * ShieldAntiShake delay, and stops it when Shield clears. Each reader start opens a scan with a
 * new ScanId and empties the TID and EPC lists, which Reader_TagsReported uses to report each tag
 * once per scan. The canStartReader flag links the polling thread to ReadTagsSuccess and
 * ReadTagsFailed, which stop the reader and allow the next scan. Callers must call Open before
 * Start, and Close stops the thread before closing the devices.
 */
namespace Milanix.Tunnel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Milanix.Device;
    using Milanix.Log;
    using Milanix.Reader;
    using Milanix.Tunnel.Plc;
    using Milanix.Tunnel.Reader;

    /// <summary>
    /// 表示隧道机对象的基类，用来实现隧道机的一些公用方法。
    /// </summary>
    public abstract class TunnelBase : ITunnel
    {
        /// <summary>
        /// Assigned in CreateDevice from the constructor. Derived tunnel classes send PLC commands
        /// through this field directly.
        /// </summary>
        private protected IPlc plc = null;
        private protected IReader reader = null;

        /// <summary>
        /// The keys are "PLC" and "Reader", as set in CreateDevice. The dictionary is exposed
        /// through Devices, and Open also opens any other device a caller adds to these lists.
        /// </summary>
        private Dictionary<string, List<IDevice>> deviceDict = new Dictionary<string, List<IDevice>>();
        /// <summary>
        /// Set after the polling thread starts and cleared by Stop. Start and Stop use it to return
        /// early when the tunnel is already in the requested state.
        /// </summary>
        private bool tunnelStarted = false;
        private CancellationTokenSource cancellationTokenSource = null;
        private Thread thread = null;
        /// <summary>
        /// The last status seen by the polling thread, used only to decide whether to raise
        /// PlcStateChanged. Start resets it so that the first successful poll of each run is always
        /// reported.
        /// </summary>
        private PlcStatus lastPlcStatus = null;
        /// <summary>
        /// A 17-digit timestamp in the form yyyyMMddHHmmssfff, set by StartReader and shared by the
        /// reader events and every tag of one scan. Two starts within the same millisecond would
        /// get the same id.
        /// </summary>
        private string tagsScanId = null;
        /// <summary>
        /// The time of the most recent successful automatic stop, from which the anti-shake delay
        /// is measured. A null value (as after Start) lets the first Shield start the reader at
        /// once.
        /// </summary>
        private DateTime? lastReaderAutoStopTime = null;
        /// <summary>
        /// IDs already reported in the current scan, cleared by PurgeTags on each StartReader.
        /// Lookups use List.Contains, so each check is linear in the number of tags seen.
        /// </summary>
        private List<string> tidList = new List<string>();
        private List<string> epcList = new List<string>();
        // 是否可以启动读写器
        private volatile bool canStartReader = true;

        /// <summary>
        /// 隧道机触发后的延时时间（单位：ms），用于消抖。
        /// </summary>
        public int ShieldAntiShake { get; set; } = 500;

        /// <summary>
        /// 获取隧道机的类型。
        /// </summary>
        public abstract TunnelType TunnelType { get; }
        /// <summary>
        /// 获取所有设备对象的字典集合，其中字典的 Key 为设备的类型（比如 PLC、Reader），Value 为该设备类型对应的实例集合。
        /// </summary>
        public Dictionary<string, List<IDevice>> Devices => deviceDict;
        /// <summary>
        /// 获取隧道机的配置参数。
        /// </summary>
        public TunnelConfig TunnelConfig { get; private set; }
        /// <summary>
        /// 获取一个值，表示隧道机线程是否已经启动。
        /// </summary>
        public bool IsStarted => tunnelStarted;
        /// <summary>
        /// 获取隧道机的读写器对象。
        /// </summary>
        public IReader Reader => reader;
        /// <summary>
        /// 获取隧道机的 PLC 对象。
        /// </summary>
        public IPlc Plc => plc;
        /// <summary>
        /// 获取或设置是否自动控制读写器工作。默认为 true。如果为 false，需要手动调用 <see cref="StartReader"/> 方法来启动读写器。
        /// </summary>
        [Obsolete("Use AutoControlReader instead.")]
        public bool AutoStartReader { get => AutoControlReader; set => AutoControlReader = value; }
        /// <summary>
        /// 获取或设置是否自动控制读写器工作。默认为 true。如果为 false，需要手动调用 <see cref="StartReader"/> 方法来启动读写器。
        /// </summary>
        public bool AutoControlReader { get; set; } = true;

        /// <summary>
        /// 初始化隧道机对象。
        /// </summary>
        /// <param name="tunnelConfig">隧道机的配置参数。</param>
        public TunnelBase(TunnelConfig tunnelConfig)
        {
            // CreateDevice runs from the base constructor, before any derived constructor body. It
            // reads TunnelType through IsReaderOnlyDevice, so a TunnelType override must not
            // depend on fields set by a derived constructor.
            CreateDevice(tunnelConfig);
        }

        /// <summary>
        /// 读取到隧道机标签时触发的事件。
        /// </summary>
        public event TunnelTagsReportedEventHandler TagsReported;
        /// <summary>
        /// 读写器状态发生改变时触发的事件。
        /// </summary>
        public event TunnelReaderStateChangedEventHandler ReaderStateChanged;
        /// <summary>
        /// PLC 状态发生改变时触发的事件。
        /// </summary>
        public event TunnelPlcStateChangedEventHandler PlcStateChanged;
        /// <summary>
        /// 发生错误时触发的事件。
        /// </summary>
        public event TunnelErrorReceivedEventHandler ErrorReceived;

        /// <summary>
        /// 根据隧道机的配置参数创建 Reader 和 PLC 实例。
        /// </summary>
        /// <param name="tunnelConfig">隧道机的配置参数。</param>
        private void CreateDevice(TunnelConfig tunnelConfig)
        {
            // A null config fails here, before any device is created.
            if (tunnelConfig == null)
            {
                throw new ArgumentNullException(nameof(tunnelConfig));
            }

            // For R1004_GPI, R303 and ReaderOnly this overwrites PlcType on the caller's own
            // TunnelConfig object. The caller sees the change, and so does GetRelayState later.
            if (this.IsReaderOnlyDevice())
            {
                // 若是直连设备，则 PLC 类型为 Sotfware。
                tunnelConfig.PlcType = PlcType.Sotfware;
            }

            // If either factory returns null the constructor throws and no tunnel object is
            // produced. A PLC that was already created when the reader fails has not been opened
            // at that point.
            plc = PlcFactory.Create(tunnelConfig.PlcType, tunnelConfig.PlcConnectionConfig);
            if (plc == null)
            {
                throw new Exception("Failed to create PLC instance!");
            }

            reader = ReaderFactory.Create(tunnelConfig.ReaderType, tunnelConfig.ReaderConnectionConfig);
            if (reader == null)
            {
                throw new Exception("Failed to create reader instance!");
            }

            // The handlers are attached here, once per tunnel, before any Open call.
            reader.TagsReported += Reader_TagsReported;
            reader.ReaderStarted += Reader_ReaderStarted;
            reader.ReaderStopped += Reader_ReaderStopped;

            deviceDict["PLC"] = new List<IDevice>() { plc };
            deviceDict["Reader"] = new List<IDevice>() { reader };

            // Set last, after the PLC type adjustment, so TunnelConfig holds the values actually
            // used to create the devices.
            this.TunnelConfig = tunnelConfig;
        }

        private void Reader_ReaderStarted(IReader reader)
        {
            // StartReader sets tagsScanId before calling reader.Start, so the Running event
            // carries the new scan's id.
            LogHelper.Info("Reader started, ScanId=" + tagsScanId);
            ReaderStateChanged?.Invoke(this, new TunnelReaderStateChangedEventArgs()
            {
                RunningState = (int)ReaderRunningState.Running,
                CreateTime = DateTime.Now,
                ScanId = tagsScanId,
            });
        }

        private void Reader_ReaderStopped(IReader reader)
        {
            // The NotRun event still carries the id of the scan that just ended, because
            // tagsScanId changes only on the next StartReader.
            LogHelper.Info("Reader stopped, ScanId=" + tagsScanId);
            ReaderStateChanged?.Invoke(this, new TunnelReaderStateChangedEventArgs()
            {
                RunningState = (int)ReaderRunningState.NotRun,
                CreateTime = DateTime.Now,
                ScanId = tagsScanId,
            });
        }

        /// <summary>
        /// Runs on whatever thread the reader raises its events on. The match on "TID" is
        /// case-sensitive. With TagIdFieldName set to "TID", a tag reported twice with TID "A"
        /// passes the first time and is skipped the second. A tag with an empty TID, or any field
        /// name other than "TID", is deduplicated by EPC instead. TagIdFieldName must not be null.
        /// </summary>
        private void Reader_TagsReported(IReader reader, List<Tag> tags)
        {
            List<Tag> tmpTags = new List<Tag>();
            foreach (var tag in tags)
            {
                if (this.TunnelConfig.TagIdFieldName.Equals("TID") && !string.IsNullOrEmpty(tag.TID))
                {
                    if (tidList.Contains(tag.TID)) continue;
                    tidList.Add(tag.TID);
                }
                else
                {
                    if (epcList.Contains(tag.EPC)) continue;
                    epcList.Add(tag.EPC);
                }
                // The scan id is written onto the reader's own Tag objects, not onto copies.
                tag.ScanId = tagsScanId;
                tmpTags.Add(tag);
            }

            // A batch made up only of duplicates raises no event.
            if (tmpTags.Count > 0)
            {
                TagsReported?.Invoke(this, new TunnelTagsReportedEventArgs()
                {
                    Tags = tmpTags,
                });
            }
        }

        /// <summary>
        /// 打开终端设备的连接。
        /// </summary>
        /// <returns>操作成功则返回 true，否则返回 false。</returns>
        public bool Open()
        {
            // Devices open in this order: PLC, reader, reader config, then any extra devices. Once
            // the PLC is open, any later failure closes every connected device.
            try
            {
                // A PLC failure returns at once, without any cleanup.
                if (!plc.Open())
                {
                    LogHelper.Info($"连接PLC失败，error={plc.GetLastError()}");
                    return false;
                }

                if (!reader.Open())
                {
                    LogHelper.Info("连接读写器失败");
                    CloseDevices();
                    return false;
                }

                // A null ReaderConfig skips this step and leaves the reader's settings unchanged.
                if (this.TunnelConfig.ReaderConfig != null)
                {
                    if (!reader.SetConfig(this.TunnelConfig.ReaderConfig))
                    {
                        LogHelper.Info("设置读写器失败");
                        CloseDevices();
                        return false;
                    }
                }

                // The extra devices are every listed device other than the PLC and reader
                // instances. Those that are already connected are left as they are.
                foreach (var item in deviceDict.Values
                    .SelectMany(x => x)
                    .Where(d => d != plc && d != reader))
                {
                    if (!item.IsConnected)
                    {
                        if (!item.Open())
                        {
                            LogHelper.Info("连接扩展设备失败");
                            CloseDevices();
                            return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // Exceptions are logged, the devices are closed, and the exception is rethrown, so
                // the caller sees it rather than a false result.
                LogHelper.Error(e);
                CloseDevices();
                throw;
            }
        }

        /// <summary>
        /// 关闭所有终端设备的连接。
        /// </summary>
        private void CloseDevices()
        {
            // Only connected, non-null devices are closed, so calling this again after a failed
            // Open closes nothing twice.
            foreach (var deviceList in deviceDict.Values)
            {
                foreach (var device in deviceList)
                {
                    if (device != null && device.IsConnected)
                    {
                        device.Close();
                    }
                }
            }
        }

        /// <summary>
        /// 关闭隧道机。
        /// </summary>
        public void Close()
        {
            // Stop comes first, so the polling thread has ended and cannot start the reader while
            // the devices are being closed.
            Stop();
            CloseDevices();
        }

        /// <summary>
        /// 启动隧道机的自动化线程。
        /// </summary>
        /// <returns>操作成功则返回 true，否则返回 false。</returns>
        public virtual bool Start()
        {
            // Both connections are required. If either is missing, Start returns false without
            // changing any state.
            if (!plc.IsConnected || !reader.IsConnected)
            {
                return false;
            }

            // A second Start while the tunnel is running returns true without creating another
            // thread.
            if (tunnelStarted)
            {
                return true;
            }

            // Per-run state is reset: there is no previous status, a reader start is allowed, and
            // there is no anti-shake wait.
            lastPlcStatus = null;
            canStartReader = true;
            lastReaderAutoStopTime = null;

            cancellationTokenSource = new CancellationTokenSource();
            thread = new Thread(() => { TunnelProcessThread(cancellationTokenSource.Token); });
            // A background thread does not keep the process alive when it exits.
            thread.IsBackground = true;
            thread.Priority = ThreadPriority.AboveNormal;
            thread.Start();

            tunnelStarted = true;
            return true;
        }

        /// <summary>
        /// 停止隧道机线程。
        /// </summary>
        /// <returns>操作成功则返回 true，否则返回 false。</returns>
        public virtual bool Stop()
        {
            if (!tunnelStarted)
            {
                return true;
            }

            if (cancellationTokenSource != null)
            {
                // Cancel only sets the flag. The loop checks it at the top of each iteration, so
                // the thread exits only after finishing its current iteration, including the 50 ms
                // sleep.
                cancellationTokenSource.Cancel();
            }

            // The thread is waited for, unless Stop is called from one of its own event handlers,
            // so a poll in progress cannot start the reader again after it is stopped below.
            if (thread != null && thread != Thread.CurrentThread)
            {
                thread.Join();
            }

            // The thread has ended or is cancelled, so the tunnel counts as stopped even if the
            // reader fails to stop, and a later Start creates a new thread.
            tunnelStarted = false;
            if (!StopReader())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each iteration queries the status, reports any change, then drives the reader. It ends
        /// with a 50 ms sleep, except after a failed query.
        /// </summary>
        private void TunnelProcessThread(CancellationToken cancellationToken)
        {
            LogHelper.Info("启动自动化模式处理线程");

            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    var status = plc.GetStatus();
                    if (status == null)
                    {
                        LogHelper.Info($"查询PLC状态失败，error={plc.GetLastError()}");
                        // A failed query is retried after 500 ms. The continue skips the 50 ms
                        // sleep below, so the interval stays at 500 ms.
                        Thread.Sleep(500);
                        continue;
                    }

                    // Change detection relies on PlcStatus.Equals, and the first status of each
                    // run is always reported.
                    if (lastPlcStatus == null)
                    {
                        lastPlcStatus = status;
                        PlcStateChanged?.Invoke(this, new TunnelPlcStateChangedEventArgs { PlcStatus = status, CreateTime = DateTime.Now });
                    }
                    else if (!lastPlcStatus.Equals(status))
                    {
                        lastPlcStatus = status;
                        PlcStateChanged?.Invoke(this, new TunnelPlcStateChangedEventArgs { PlcStatus = status, CreateTime = DateTime.Now });
                    }

                    // Outside auto mode, or when AutoControlReader is false, the reader is left as
                    // it is and only status events are raised.
                    if (status.AutoMode && AutoControlReader)
                    {
                        if (status.Shield)
                        {
                            // This flag allows one reader start per Shield period. After a
                            // successful start it stays false until Shield clears, or until
                            // ReadTagsSuccess or ReadTagsFailed sets it back. Later polls
                            // therefore do not restart the scan or clear its tags.
                            if (canStartReader)
                            {
                                // 是否达到防抖延时
                                if (!lastReaderAutoStopTime.HasValue || (DateTime.Now - lastReaderAutoStopTime.Value).TotalMilliseconds > ShieldAntiShake)
                                {
                                    // If StartReader fails, canStartReader stays true and the next
                                    // poll tries again.
                                    if (StartReader()) //  默认模式下，根据屏蔽状态启动读写器（因为此时没有指令持续屏蔽）
                                    {
                                        canStartReader = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // StopReader returns true when the reader is already stopped, so every
                            // poll with Shield off sets lastReaderAutoStopTime again. Shield must
                            // therefore stay on longer than ShieldAntiShake. With 500 ms, the
                            // reader starts about 500 ms after the last poll that saw Shield off,
                            // while a Shield pulse of 300 ms starts nothing.
                            if (StopReader()) // 默认模式下，根据光眼状态停止读写器
                            {
                                canStartReader = true;
                                lastReaderAutoStopTime = DateTime.Now;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // An exception from any step, including one thrown by an event handler, is
                    // logged and raised as ErrorReceived. The loop keeps running.
                    LogHelper.Error(e);
                    ErrorReceived?.Invoke(this, new TunnelErrorReceivedEventArgs
                    {
                        Exception = e,
                        ErrorMessage = e.Message,
                    });
                }

                Thread.Sleep(50);
            }

            LogHelper.Info("退出自动化模式处理线程");
        }

        /// <summary>
        /// 隧道机初始化（入口：2）。
        /// </summary>
        /// <returns>调用成功则返回 true，否则返回 false。</returns>
        public virtual bool Initialize()
        {
            if (!plc.Initialize())
            {
                LogHelper.Info($"Initialize failed, error={plc.GetLastError()}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 查询隧道机的 PLC 连接状态（入口：3）以及隧道机状态。
        /// </summary>
        /// <returns>获取到的隧道机状态。如果操作失败则返回 null。</returns>
        public PlcStatus GetPlcStatus()
        {
            // A direct query, separate from the polling thread. It neither updates lastPlcStatus
            // nor raises PlcStateChanged.
            var status = plc.GetStatus();
            if (status == null)
            {
                LogHelper.Info($"GetPlcStatus failed, error={plc.GetLastError()}");
            }
            return status;
        }

        /// <summary>
        /// 启动读写器。
        /// </summary>
        /// <returns>启动成功则返回 true，否则返回 false。</returns>
        public bool StartReader()
        {
            // A reader that is already running keeps its scan id and tag lists, so tags remain
            // deduplicated against the current scan.
            if (reader.IsStarted)
            {
                return true;
            }
            // A new id is set and the lists are emptied before the reader starts. Tags from the
            // new scan therefore carry the new id and are not treated as duplicates of the
            // previous scan.
            tagsScanId = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            PurgeTags();
            LogHelper.Info($"启动读写器，扫描编号：{tagsScanId}，屏蔽状态：{lastPlcStatus?.Shield}");
            // Derived classes can replace how the reader is started. The new id and the purge
            // above have already happened, even if the override fails.
            return StartReaderInternal();
        }

        /// <summary>
        /// 启动读写器。
        /// </summary>
        /// <returns>启动成功则返回 true，否则返回 false。</returns>
        protected virtual bool StartReaderInternal()
        {
            if (!reader.Start())
            {
                LogHelper.Info("启动读写器失败");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 停止读写器。
        /// </summary>
        /// <returns>停止成功则返回 true，否则返回 false。</returns>
        public virtual bool StopReader()
        {
            // Returning true when the reader is already stopped lets the polling thread call this
            // on every poll while Shield is off.
            if (!reader.IsStarted)
            {
                return true;
            }
            // The logged count is the number of unique tags reported in this scan, with the TID
            // and EPC lists combined.
            LogHelper.Info($"停止读写器，扫描编号：{tagsScanId}，屏蔽状态：{lastPlcStatus?.Shield}，扫描数量：{tidList.Count + epcList.Count}");
            if (!reader.Stop())
            {
                LogHelper.Info("停止读写器失败");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 设置读写器参数。
        /// </summary>
        /// <param name="readerConfig">读写器参数。</param>
        /// <returns>设置成功则返回 true，否则返回 false。</returns>
        public bool SetReader(IReaderConfig readerConfig)
        {
            // Can be called whether or not the thread is running. Unlike the PLC wrappers, this
            // method does not log failures.
            return reader.SetConfig(readerConfig);
        }
        /// <summary>
        /// 使用 JSON 格式的参数设置读写器。
        /// </summary>
        /// <param name="jsonConfig">读写器参数（JSON 格式字符串）。</param>
        /// <returns>设置成功则返回 true，否则返回 false。</returns>
        public bool SetReader(string jsonConfig)
        {
            return reader.SetConfig(jsonConfig);
        }

        /// <summary>
        /// 调用 PLC 的开门方法（PLC 需要自定义该方法）。
        /// </summary>
        /// <returns>调用成功则返回 true，否则返回 false。</returns>
        public virtual bool OpenDoor()
        {
            // The door, barcode, weighing and mode commands all forward to the PLC in the same
            // way: on failure they log the PLC's last error and return false.
            if (!plc.OpenDoor())
            {
                LogHelper.Info($"OpenDoor failed, error={plc.GetLastError()}");
                return false;
            }
            return true;
        }
        /// <summary>
        /// 调用 PLC 的关门方法（PLC 需要自定义该方法）。
        /// </summary>
        /// <returns>调用成功则返回 true，否则返回 false。</returns>
        public virtual bool CloseDoor()
        {
            if (!plc.CloseDoor())
            {
                LogHelper.Info($"CloseDoor failed, error={plc.GetLastError()}");
                return false;
            }
            return true;
        }
        /// <summary>
        /// 读取标签成功。
        /// </summary>
        /// <returns>调用成功则返回 true，否则返回 false。</returns>
        public virtual bool ReadTagsSuccess()
        {
            // With AutoControlReader on, the reader is stopped before the PLC is told, and if
            // stopping fails the PLC is not notified. After success canStartReader allows the next
            // scan. lastReaderAutoStopTime is not updated here, so the anti-shake wait still
            // counts from the last automatic stop.
            if (AutoControlReader && !StopReader())
            {
                return false;
            }

            if (!plc.ReadTagsSuccess())
            {
                LogHelper.Info($"ReadTagsSuccess failed, error={plc.GetLastError()}");
                return false;
            }

            canStartReader = true;
            return true;
        }

        /// <summary>
        /// 读取标签失败。
        /// </summary>
        /// <returns>调用成功则返回 true，否则返回 false。</returns>
        public virtual bool ReadTagsFailed()
        {
            // Same order as ReadTagsSuccess: stop the reader, notify the PLC, then allow the next
            // scan. If the PLC call fails, the reader stays stopped.
            if (AutoControlReader && !StopReader())
            {
                return false;
            }

            if (!plc.ReadTagsFailed())
            {
                LogHelper.Info($"ReadTagsFailed failed, error={plc.GetLastError()}");
                return false;
            }

            canStartReader = true;
            return true;
        }

        /// <summary>
        /// 条码扫描成功。
        /// </summary>
        /// <returns>调用成功则返回 true，否则返回 false。</returns>
        public virtual bool ScanBarcodeSuccess()
        {
            if (!plc.ScanBarcodeSuccess())
            {
                LogHelper.Info($"ScanBarcodeSuccess failed, error={plc.GetLastError()}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 重量确认完毕。
        /// </summary>
        /// <returns>调用成功则返回 true，否则返回 false。</returns>
        public virtual bool WeighingCompleted()
        {
            if (!plc.WeighingCompleted())
            {
                LogHelper.Info($"WeighingCompleted failed, error={plc.GetLastError()}");
                return false;
            }
            return true;
        }
        /// <summary>
        /// 设置条码模式。
        /// </summary>
        /// <param name="isEnabled">是否进入条码模式。</param>
        /// <returns>设置成功则返回 true，否则返回 false。</returns>
        public bool SetBarcodeMode(bool isEnabled)
        {
            if (!plc.SetBarcodeMode(isEnabled))
            {
                LogHelper.Info($"SetBarcodeMode failed, error={plc.GetLastError()}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 设置称重模式。
        /// </summary>
        /// <param name="isEnabled">是否进入称重模式。</param>
        /// <returns>设置成功则返回 true，否则返回 false。</returns>
        public bool SetWeighMode(bool isEnabled)
        {
            if (!plc.SetWeighMode(isEnabled))
            {
                LogHelper.Info($"SetWeighMode failed, error={plc.GetLastError()}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 设置不关门模式。
        /// </summary>
        /// <param name="isEnabled">true 为启用不关门模式，false 为启用正常模式。</param>
        /// <returns>设置成功则返回 true，否则返回 false。</returns>
        public bool SetNonClosedMode(bool isEnabled)
        {
            if (!plc.SetNonClosedMode(isEnabled))
            {
                LogHelper.Info($"SetNonClosedMode failed, error={plc.GetLastError()}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 发送 PLC 指令（注意自己处理批号转换）。
        /// </summary>
        /// <param name="hexString">十六进制的指令。</param>
        /// <returns>发送指令成功则返回 true，否则返回 false。</returns>
        public bool SendCommand(string hexString)
        {
            // The hex text goes to the PLC as given, with no checking here, and is included in the
            // failure log.
            if (!plc.Send(hexString))
            {
                LogHelper.Info($"SendCommand failed, command={hexString}, error={plc.GetLastError()}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 设置指定的 M 数据点的状态。
        /// </summary>
        /// <param name="mNo">M 数据点号。</param>
        /// <param name="isOn">true 为开启，false 为关闭。</param>
        /// <returns>调用成功则返回 true，否则返回 false。</returns>
        public bool SetM(int mNo, bool isOn)
        {
            // ITunnelExtensions.GetRelayState reads these points back from PlcStatus. It accepts
            // indexes 0–159 or 0–15, depending on the PLC type.
            if (!plc.SetM(mNo, isOn))
            {
                LogHelper.Info($"SetM failed, M={mNo}, On={isOn}, error={plc.GetLastError()}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 清除标签的临时缓存。
        /// </summary>
        public void PurgeTags()
        {
            // Calling this during a running scan lets tags already seen be reported again in the
            // same scan.
            tidList.Clear();
            epcList.Clear();
        }
    }
}
