/*
 * Maps raw hardware-ID and motor-type codes to display names for the version getters, which show
 * "Unknow" for a code not listed. InitData fills both tables and must be called before lookups;
 * InitSerialPort creates and fills a new instance each time.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace ESC_Config
{
    class ESC_Config
    {
        /// <summary>
        /// Keys are the 16-bit codes from the version reply, widened to int for lookup.
        /// </summary>
        public Dictionary<int, string> m_HWIDList = new Dictionary<int, string>();
        public Dictionary<int, string> m_MotorTypeList = new Dictionary<int, string>();

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so InitData can run only once per instance.
        /// </summary>
        public void InitData()
        {
            InitHWIDList();
            InitMotorTypeList();
        }
        public void InitHWIDList()
        {
            m_HWIDList.Add(0x101, "SE14120P");
            m_HWIDList.Add(0x300, "SE14120S");
            m_HWIDList.Add(0x200, "SE14150S");
            m_HWIDList.Add(0x201, "SE14150");
            m_HWIDList.Add(0x202, "SE14150A");
            m_HWIDList.Add(0x203, "SE18150A");
            m_HWIDList.Add(0x301, "SE14160");
            m_HWIDList.Add(0x302, "SE14160A");
            m_HWIDList.Add(0x400, "SE18120");
            m_HWIDList.Add(0x500, "SE14200");
            m_HWIDList.Add(0x600, "SE18200");
            m_HWIDList.Add(0x700, "SE14190");
        }
        public void InitMotorTypeList()
        {
            // Display names may repeat (codes 128 and 130 share one), but codes must be unique.
            m_MotorTypeList.Add(123, "T8_120KV");
            m_MotorTypeList.Add(127, "T10_110KV");
            m_MotorTypeList.Add(128, "T15_100KV");
            m_MotorTypeList.Add(129, "T15_75KV");
            m_MotorTypeList.Add(130, "T15_100KV");
            m_MotorTypeList.Add(131, "T18_100KV");
            m_MotorTypeList.Add(133, "T18_75KV");
            m_MotorTypeList.Add(135, "8315_120KV");

            m_MotorTypeList.Add(136, "TM_10028_20PP_40KV");
            m_MotorTypeList.Add(137, "TM_10028_20PP_65KV");
            m_MotorTypeList.Add(138, "TM_10028_20PP_80KV");
            m_MotorTypeList.Add(142, "TM_10028_20PP_50KV");

            m_MotorTypeList.Add(139, "TM_6215_14PP_150KV");
            m_MotorTypeList.Add(140, "TM_6210_14PP_150KV");
            m_MotorTypeList.Add(141, "TM_6210_14PP_180KV");

            m_MotorTypeList.Add(144, "TM_14015_20PP_70KV");
            m_MotorTypeList.Add(145, "TM_14015_20PP_40KV");

            m_MotorTypeList.Add(146, "TM_10020_20PP_65KV");
            m_MotorTypeList.Add(147, "TM_10020_20PP_80KV");
        }

    }
}
