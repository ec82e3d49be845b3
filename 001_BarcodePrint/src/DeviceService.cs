using System;
using System.Collections.Generic;

namespace BarcodePrint
{
    /// <summary>
    /// PLC连接
    /// </summary>
    public class DeviceService : IDisposable
    {
        #region [成员变量]

        /// <summary>
        /// IP
        /// </summary>
        public string IP { get; set; }

        /// <summary>
        /// Port
        /// </summary>
        public string Port { get; set; }

        /// <summary>
        /// 工位编号
        /// </summary>
        public string StationNo { get; set; }
        
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 分组
        /// </summary>
        public List<Group> listGroups { get; set; }
        #endregion

        #region [IDisposable 成员]

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {

            // Dispose only clears references; there is nothing unmanaged to release, and the
            // object can still be used afterwards, with null fields.
            IP = null;
           Port = null;
            StationNo = null;
            Name = null;

            // The groups in the list are left as they are; other holders of them keep valid
            // objects.
            listGroups = null;
        }

        #endregion
    }

    /// <summary>
    /// 分组类
    /// </summary>
    public class Group : IDisposable
    {

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 顺序
        /// </summary>
        public string Sort { get; set; }


        /// <summary>
        /// 设备列表
        /// </summary>
        public List<Device> listDevices { get; set; }

        #region [IDisposable 成员]

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {

            Name = null;
            Sort = null;
            // Only the reference is dropped; the devices themselves are left as they are.
            listDevices = null;
        }

        #endregion
    }

    /// <summary>
    /// 设备/阀门属性
    /// </summary>
    public class Device : IDisposable
    {

        /// <summary>
        /// 值
        /// </summary>

        public string IO_Address { get; set; }

        /// <summary>
        /// 长度步数CS
        /// </summary>
        public int Step { get; set; }

        /// <summary>
        /// 物理长度
        /// </summary>
        public int Length { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        #region [IDisposable 成员]

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {

            // Step and Length are ints and keep their values after Dispose.
            IO_Address = null;

            Title = null;
        }

        #endregion
    }

}
