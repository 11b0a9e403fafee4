/*
 * Loads the converter's startup settings from an XML file and keeps them next to a large set of
 * protocol, timing and status constants. The constructor walks the sections under
 * /device/configuration in a fixed order. It parses whole numbers with int.Parse and decimal
 * values with a French-culture Single.TryParse, and fills the default* struct fields. If a section
 * fails, the constructor shows a message box and then throws ArgumentException with that section's
 * error code, so no partly loaded object reaches the caller. Once every section is read, most
 * defaults are copied into the current* fields. Being value types, these copies can then change
 * without touching the defaults.
 */
using System;
using System.Linq;
using System.IO.Ports;
using System.Windows.Forms;
using System.Xml;
using System.Globalization;

namespace Converter
{
    /// <summary>
    /// All the const members are compile-time values shared by every instance. The default* and
    /// current* fields belong to the one instance built from a single XML file, so two instances
    /// built from different files hold separate settings.
    /// </summary>
    class DefaultConfig
    {
        /// <summary>
        /// The five tab indexes are distinct and run 0 through 4 with no gap. SEQ takes 3 and I2C
        /// takes 4, so the order here does not follow the InterfaceType numbering. An added index
        /// must not reuse one of these values.
        /// </summary>
        internal const int TABPAGE_INDEX_SPI = 0;
        internal const int TABPAGE_INDEX_UART = 1;
        internal const int TABPAGE_INDEX_IOs = 2;
        internal const int TABPAGE_INDEX_SEQ = 3;
        internal const int TABPAGE_INDEX_I2C = 4;

        /// <summary>
        /// Interface codes used in config.activeInterface and in the select frames of
        /// COM.ConnectToDevice.
        /// </summary>
        internal enum InterfaceType
        {
            /// <summary>
            /// Numbering starts at 1, so 0 names no member and default(InterfaceType) matches none
            /// of them. The constructor reads activeInterface as a plain int and does not check it
            /// against this enum, so a file value such as 7 is accepted as is.
            /// </summary>
            SPI = 1,
            UART = 2,
            I2C = 3
        }

        //DATA BUFFER
        internal const byte REC_BUFFER_SIZE = 6;

        //GPIOs
        internal const byte GPIOS_NB = 9;

        //ANALOG OUTs
        internal const byte AN_OUT_NB = 4;

        //GPIOs mapping
        internal const byte GPIO_0 = 0;
        /// <summary>
        /// Each GPIO_n constant equals n, from GPIO_0 = 0 through GPIO_8 = 8. That is nine pins,
        /// the same count as GPIOS_NB and as the GPIO_n_DIR and GPIO_n_STATE fields in GPIOconfig.
        /// </summary>
        internal const byte GPIO_1 = 1;
        internal const byte GPIO_2 = 2;
        internal const byte GPIO_3 = 3;
        internal const byte GPIO_4 = 4;
        internal const byte GPIO_5 = 5;
        internal const byte GPIO_6 = 6;
        internal const byte GPIO_7 = 7;
        internal const byte GPIO_8 = 8;

        //GRAPHICS MODE
        internal const bool GRAPHICS_OPENTK_EN = true;

        //SERIAL PORT
        internal const int TIMER_CONNECT_INTERVAL = 500;
        /// <summary>
        /// Only the init-config sleep value is marked as milliseconds. The two connect values, 500
        /// and 400, carry no unit in this code, so check how they are consumed before changing
        /// them.
        /// </summary>
        internal const int TIMER_CONNECT_DELAY_INTERVAL = 400;
        internal const int TIMER_SLEEP_DURING_INIT_CONFIG = 10;      //in milliseconds

        //COMMUNICATION BETWEEN PC -> CONVERTER
        internal const byte COM_MSG_TO_CONV_0 = 0x00;
        /// <summary>
        /// Every COM_MSG_TO_CONV_n equals n, from 0x00 up to 0xfb (251). The number in the name and
        /// the byte value therefore always agree; for example, COM_MSG_TO_CONV_26 is 0x1a. The
        /// bytes 0xfc to 0xff have no constant in this table.
        /// </summary>
        internal const byte COM_MSG_TO_CONV_1 = 0x01;
        internal const byte COM_MSG_TO_CONV_2 = 0x02;
        internal const byte COM_MSG_TO_CONV_3 = 0x03;
        internal const byte COM_MSG_TO_CONV_4 = 0x04;
        internal const byte COM_MSG_TO_CONV_5 = 0x05;
        internal const byte COM_MSG_TO_CONV_6 = 0x06;
        internal const byte COM_MSG_TO_CONV_7 = 0x07;
        internal const byte COM_MSG_TO_CONV_8 = 0x08;
        internal const byte COM_MSG_TO_CONV_9 = 0x09;
        internal const byte COM_MSG_TO_CONV_10 = 0x0a;
        internal const byte COM_MSG_TO_CONV_11 = 0x0b;
        internal const byte COM_MSG_TO_CONV_12 = 0x0c;
        internal const byte COM_MSG_TO_CONV_13 = 0x0d;
        internal const byte COM_MSG_TO_CONV_14 = 0x0e;
        internal const byte COM_MSG_TO_CONV_15 = 0x0f;
        internal const byte COM_MSG_TO_CONV_16 = 0x10;
        internal const byte COM_MSG_TO_CONV_17 = 0x11;
        internal const byte COM_MSG_TO_CONV_18 = 0x12;
        internal const byte COM_MSG_TO_CONV_19 = 0x13;
        internal const byte COM_MSG_TO_CONV_20 = 0x14;
        internal const byte COM_MSG_TO_CONV_21 = 0x15;
        internal const byte COM_MSG_TO_CONV_22 = 0x16;
        internal const byte COM_MSG_TO_CONV_23 = 0x17;
        internal const byte COM_MSG_TO_CONV_24 = 0x18;
        internal const byte COM_MSG_TO_CONV_25 = 0x19;
        internal const byte COM_MSG_TO_CONV_26 = 0x1a;
        internal const byte COM_MSG_TO_CONV_27 = 0x1b;
        internal const byte COM_MSG_TO_CONV_28 = 0x1c;
        internal const byte COM_MSG_TO_CONV_29 = 0x1d;
        internal const byte COM_MSG_TO_CONV_30 = 0x1e;
        internal const byte COM_MSG_TO_CONV_31 = 0x1f;
        internal const byte COM_MSG_TO_CONV_32 = 0x20;
        internal const byte COM_MSG_TO_CONV_33 = 0x21;
        internal const byte COM_MSG_TO_CONV_34 = 0x22;
        internal const byte COM_MSG_TO_CONV_35 = 0x23;
        internal const byte COM_MSG_TO_CONV_36 = 0x24;
        internal const byte COM_MSG_TO_CONV_37 = 0x25;
        internal const byte COM_MSG_TO_CONV_38 = 0x26;
        internal const byte COM_MSG_TO_CONV_39 = 0x27;
        internal const byte COM_MSG_TO_CONV_40 = 0x28;
        internal const byte COM_MSG_TO_CONV_41 = 0x29;
        internal const byte COM_MSG_TO_CONV_42 = 0x2a;
        internal const byte COM_MSG_TO_CONV_43 = 0x2b;
        internal const byte COM_MSG_TO_CONV_44 = 0x2c;
        internal const byte COM_MSG_TO_CONV_45 = 0x2d;
        internal const byte COM_MSG_TO_CONV_46 = 0x2e;
        internal const byte COM_MSG_TO_CONV_47 = 0x2f;
        internal const byte COM_MSG_TO_CONV_48 = 0x30;
        internal const byte COM_MSG_TO_CONV_49 = 0x31;
        internal const byte COM_MSG_TO_CONV_50 = 0x32;
        internal const byte COM_MSG_TO_CONV_51 = 0x33;
        internal const byte COM_MSG_TO_CONV_52 = 0x34;
        internal const byte COM_MSG_TO_CONV_53 = 0x35;
        internal const byte COM_MSG_TO_CONV_54 = 0x36;
        internal const byte COM_MSG_TO_CONV_55 = 0x37;
        internal const byte COM_MSG_TO_CONV_56 = 0x38;
        internal const byte COM_MSG_TO_CONV_57 = 0x39;
        internal const byte COM_MSG_TO_CONV_58 = 0x3a;
        internal const byte COM_MSG_TO_CONV_59 = 0x3b;
        internal const byte COM_MSG_TO_CONV_60 = 0x3c;
        internal const byte COM_MSG_TO_CONV_61 = 0x3d;
        internal const byte COM_MSG_TO_CONV_62 = 0x3e;
        internal const byte COM_MSG_TO_CONV_63 = 0x3f;
        internal const byte COM_MSG_TO_CONV_64 = 0x40;
        internal const byte COM_MSG_TO_CONV_65 = 0x41;
        internal const byte COM_MSG_TO_CONV_66 = 0x42;
        internal const byte COM_MSG_TO_CONV_67 = 0x43;
        internal const byte COM_MSG_TO_CONV_68 = 0x44;
        internal const byte COM_MSG_TO_CONV_69 = 0x45;
        internal const byte COM_MSG_TO_CONV_70 = 0x46;
        internal const byte COM_MSG_TO_CONV_71 = 0x47;
        internal const byte COM_MSG_TO_CONV_72 = 0x48;
        internal const byte COM_MSG_TO_CONV_73 = 0x49;
        internal const byte COM_MSG_TO_CONV_74 = 0x4a;
        internal const byte COM_MSG_TO_CONV_75 = 0x4b;
        internal const byte COM_MSG_TO_CONV_76 = 0x4c;
        internal const byte COM_MSG_TO_CONV_77 = 0x4d;
        internal const byte COM_MSG_TO_CONV_78 = 0x4e;
        internal const byte COM_MSG_TO_CONV_79 = 0x4f;
        internal const byte COM_MSG_TO_CONV_80 = 0x50;
        internal const byte COM_MSG_TO_CONV_81 = 0x51;
        internal const byte COM_MSG_TO_CONV_82 = 0x52;
        internal const byte COM_MSG_TO_CONV_83 = 0x53;
        internal const byte COM_MSG_TO_CONV_84 = 0x54;
        internal const byte COM_MSG_TO_CONV_85 = 0x55;
        internal const byte COM_MSG_TO_CONV_86 = 0x56;
        internal const byte COM_MSG_TO_CONV_87 = 0x57;
        internal const byte COM_MSG_TO_CONV_88 = 0x58;
        internal const byte COM_MSG_TO_CONV_89 = 0x59;
        internal const byte COM_MSG_TO_CONV_90 = 0x5a;
        internal const byte COM_MSG_TO_CONV_91 = 0x5b;
        internal const byte COM_MSG_TO_CONV_92 = 0x5c;
        internal const byte COM_MSG_TO_CONV_93 = 0x5d;
        internal const byte COM_MSG_TO_CONV_94 = 0x5e;
        internal const byte COM_MSG_TO_CONV_95 = 0x5f;
        internal const byte COM_MSG_TO_CONV_96 = 0x60;
        internal const byte COM_MSG_TO_CONV_97 = 0x61;
        internal const byte COM_MSG_TO_CONV_98 = 0x62;
        internal const byte COM_MSG_TO_CONV_99 = 0x63;
        internal const byte COM_MSG_TO_CONV_100 = 0x64;
        internal const byte COM_MSG_TO_CONV_101 = 0x65;
        internal const byte COM_MSG_TO_CONV_102 = 0x66;
        internal const byte COM_MSG_TO_CONV_103 = 0x67;
        internal const byte COM_MSG_TO_CONV_104 = 0x68;
        internal const byte COM_MSG_TO_CONV_105 = 0x69;
        internal const byte COM_MSG_TO_CONV_106 = 0x6a;
        internal const byte COM_MSG_TO_CONV_107 = 0x6b;
        internal const byte COM_MSG_TO_CONV_108 = 0x6c;
        internal const byte COM_MSG_TO_CONV_109 = 0x6d;
        internal const byte COM_MSG_TO_CONV_110 = 0x6e;
        internal const byte COM_MSG_TO_CONV_111 = 0x6f;
        internal const byte COM_MSG_TO_CONV_112 = 0x70;
        internal const byte COM_MSG_TO_CONV_113 = 0x71;
        internal const byte COM_MSG_TO_CONV_114 = 0x72;
        internal const byte COM_MSG_TO_CONV_115 = 0x73;
        internal const byte COM_MSG_TO_CONV_116 = 0x74;
        internal const byte COM_MSG_TO_CONV_117 = 0x75;
        internal const byte COM_MSG_TO_CONV_118 = 0x76;
        internal const byte COM_MSG_TO_CONV_119 = 0x77;
        internal const byte COM_MSG_TO_CONV_120 = 0x78;
        internal const byte COM_MSG_TO_CONV_121 = 0x79;
        internal const byte COM_MSG_TO_CONV_122 = 0x7a;
        internal const byte COM_MSG_TO_CONV_123 = 0x7b;
        internal const byte COM_MSG_TO_CONV_124 = 0x7c;
        internal const byte COM_MSG_TO_CONV_125 = 0x7d;
        internal const byte COM_MSG_TO_CONV_126 = 0x7e;
        internal const byte COM_MSG_TO_CONV_127 = 0x7f;
        internal const byte COM_MSG_TO_CONV_128 = 0x80;
        internal const byte COM_MSG_TO_CONV_129 = 0x81;
        internal const byte COM_MSG_TO_CONV_130 = 0x82;
        internal const byte COM_MSG_TO_CONV_131 = 0x83;
        internal const byte COM_MSG_TO_CONV_132 = 0x84;
        internal const byte COM_MSG_TO_CONV_133 = 0x85;
        internal const byte COM_MSG_TO_CONV_134 = 0x86;
        internal const byte COM_MSG_TO_CONV_135 = 0x87;
        internal const byte COM_MSG_TO_CONV_136 = 0x88;
        internal const byte COM_MSG_TO_CONV_137 = 0x89;
        internal const byte COM_MSG_TO_CONV_138 = 0x8a;
        internal const byte COM_MSG_TO_CONV_139 = 0x8b;
        internal const byte COM_MSG_TO_CONV_140 = 0x8c;
        internal const byte COM_MSG_TO_CONV_141 = 0x8d;
        internal const byte COM_MSG_TO_CONV_142 = 0x8e;
        internal const byte COM_MSG_TO_CONV_143 = 0x8f;
        internal const byte COM_MSG_TO_CONV_144 = 0x90;
        internal const byte COM_MSG_TO_CONV_145 = 0x91;
        internal const byte COM_MSG_TO_CONV_146 = 0x92;
        internal const byte COM_MSG_TO_CONV_147 = 0x93;
        internal const byte COM_MSG_TO_CONV_148 = 0x94;
        internal const byte COM_MSG_TO_CONV_149 = 0x95;
        internal const byte COM_MSG_TO_CONV_150 = 0x96;
        internal const byte COM_MSG_TO_CONV_151 = 0x97;
        internal const byte COM_MSG_TO_CONV_152 = 0x98;
        internal const byte COM_MSG_TO_CONV_153 = 0x99;
        internal const byte COM_MSG_TO_CONV_154 = 0x9a;
        internal const byte COM_MSG_TO_CONV_155 = 0x9b;
        internal const byte COM_MSG_TO_CONV_156 = 0x9c;
        internal const byte COM_MSG_TO_CONV_157 = 0x9d;
        internal const byte COM_MSG_TO_CONV_158 = 0x9e;
        internal const byte COM_MSG_TO_CONV_159 = 0x9f;
        internal const byte COM_MSG_TO_CONV_160 = 0xa0;
        internal const byte COM_MSG_TO_CONV_161 = 0xa1;
        internal const byte COM_MSG_TO_CONV_162 = 0xa2;
        internal const byte COM_MSG_TO_CONV_163 = 0xa3;
        internal const byte COM_MSG_TO_CONV_164 = 0xa4;
        internal const byte COM_MSG_TO_CONV_165 = 0xa5;
        internal const byte COM_MSG_TO_CONV_166 = 0xa6;
        internal const byte COM_MSG_TO_CONV_167 = 0xa7;
        internal const byte COM_MSG_TO_CONV_168 = 0xa8;
        internal const byte COM_MSG_TO_CONV_169 = 0xa9;
        internal const byte COM_MSG_TO_CONV_170 = 0xaa;
        internal const byte COM_MSG_TO_CONV_171 = 0xab;
        internal const byte COM_MSG_TO_CONV_172 = 0xac;
        internal const byte COM_MSG_TO_CONV_173 = 0xad;
        internal const byte COM_MSG_TO_CONV_174 = 0xae;
        internal const byte COM_MSG_TO_CONV_175 = 0xaf;
        internal const byte COM_MSG_TO_CONV_176 = 0xb0;
        internal const byte COM_MSG_TO_CONV_177 = 0xb1;
        internal const byte COM_MSG_TO_CONV_178 = 0xb2;
        internal const byte COM_MSG_TO_CONV_179 = 0xb3;
        internal const byte COM_MSG_TO_CONV_180 = 0xb4;
        internal const byte COM_MSG_TO_CONV_181 = 0xb5;
        internal const byte COM_MSG_TO_CONV_182 = 0xb6;
        internal const byte COM_MSG_TO_CONV_183 = 0xb7;
        internal const byte COM_MSG_TO_CONV_184 = 0xb8;
        internal const byte COM_MSG_TO_CONV_185 = 0xb9;
        internal const byte COM_MSG_TO_CONV_186 = 0xba;
        internal const byte COM_MSG_TO_CONV_187 = 0xbb;
        internal const byte COM_MSG_TO_CONV_188 = 0xbc;
        internal const byte COM_MSG_TO_CONV_189 = 0xbd;
        internal const byte COM_MSG_TO_CONV_190 = 0xbe;
        internal const byte COM_MSG_TO_CONV_191 = 0xbf;
        internal const byte COM_MSG_TO_CONV_192 = 0xc0;
        internal const byte COM_MSG_TO_CONV_193 = 0xc1;
        internal const byte COM_MSG_TO_CONV_194 = 0xc2;
        internal const byte COM_MSG_TO_CONV_195 = 0xc3;
        internal const byte COM_MSG_TO_CONV_196 = 0xc4;
        internal const byte COM_MSG_TO_CONV_197 = 0xc5;
        internal const byte COM_MSG_TO_CONV_198 = 0xc6;
        internal const byte COM_MSG_TO_CONV_199 = 0xc7;
        internal const byte COM_MSG_TO_CONV_200 = 0xc8;
        internal const byte COM_MSG_TO_CONV_201 = 0xc9;
        internal const byte COM_MSG_TO_CONV_202 = 0xca;
        internal const byte COM_MSG_TO_CONV_203 = 0xcb;
        internal const byte COM_MSG_TO_CONV_204 = 0xcc;
        internal const byte COM_MSG_TO_CONV_205 = 0xcd;
        internal const byte COM_MSG_TO_CONV_206 = 0xce;
        internal const byte COM_MSG_TO_CONV_207 = 0xcf;
        internal const byte COM_MSG_TO_CONV_208 = 0xd0;
        internal const byte COM_MSG_TO_CONV_209 = 0xd1;
        internal const byte COM_MSG_TO_CONV_210 = 0xd2;
        internal const byte COM_MSG_TO_CONV_211 = 0xd3;
        internal const byte COM_MSG_TO_CONV_212 = 0xd4;
        internal const byte COM_MSG_TO_CONV_213 = 0xd5;
        internal const byte COM_MSG_TO_CONV_214 = 0xd6;
        internal const byte COM_MSG_TO_CONV_215 = 0xd7;
        internal const byte COM_MSG_TO_CONV_216 = 0xd8;
        internal const byte COM_MSG_TO_CONV_217 = 0xd9;
        internal const byte COM_MSG_TO_CONV_218 = 0xda;
        internal const byte COM_MSG_TO_CONV_219 = 0xdb;
        internal const byte COM_MSG_TO_CONV_220 = 0xdc;
        internal const byte COM_MSG_TO_CONV_221 = 0xdd;
        internal const byte COM_MSG_TO_CONV_222 = 0xde;
        internal const byte COM_MSG_TO_CONV_223 = 0xdf;
        internal const byte COM_MSG_TO_CONV_224 = 0xe0;
        internal const byte COM_MSG_TO_CONV_225 = 0xe1;
        internal const byte COM_MSG_TO_CONV_226 = 0xe2;
        internal const byte COM_MSG_TO_CONV_227 = 0xe3;
        internal const byte COM_MSG_TO_CONV_228 = 0xe4;
        internal const byte COM_MSG_TO_CONV_229 = 0xe5;
        internal const byte COM_MSG_TO_CONV_230 = 0xe6;
        internal const byte COM_MSG_TO_CONV_231 = 0xe7;
        internal const byte COM_MSG_TO_CONV_232 = 0xe8;
        internal const byte COM_MSG_TO_CONV_233 = 0xe9;
        internal const byte COM_MSG_TO_CONV_234 = 0xea;
        internal const byte COM_MSG_TO_CONV_235 = 0xeb;
        internal const byte COM_MSG_TO_CONV_236 = 0xec;
        internal const byte COM_MSG_TO_CONV_237 = 0xed;
        internal const byte COM_MSG_TO_CONV_238 = 0xee;
        internal const byte COM_MSG_TO_CONV_239 = 0xef;
        internal const byte COM_MSG_TO_CONV_240 = 0xf0;
        internal const byte COM_MSG_TO_CONV_241 = 0xf1;
        internal const byte COM_MSG_TO_CONV_242 = 0xf2;
        internal const byte COM_MSG_TO_CONV_243 = 0xf3;
        internal const byte COM_MSG_TO_CONV_244 = 0xf4;
        internal const byte COM_MSG_TO_CONV_245 = 0xf5;
        internal const byte COM_MSG_TO_CONV_246 = 0xf6;
        internal const byte COM_MSG_TO_CONV_247 = 0xf7;
        internal const byte COM_MSG_TO_CONV_248 = 0xf8;
        internal const byte COM_MSG_TO_CONV_249 = 0xf9;
        internal const byte COM_MSG_TO_CONV_250 = 0xfa;
        internal const byte COM_MSG_TO_CONV_251 = 0xfb;

        //COMMUNICATION BETWEEN CONVERTER -> PC
        internal const byte COM_MSG_TO_PC_0 = 0x00;
        /// <summary>
        /// This table holds exactly the same values as the converter-bound table. COM_MSG_TO_PC_n
        /// == COM_MSG_TO_CONV_n for every n from 0 to 251, so the direction is carried only by the
        /// name and a received byte cannot be told apart by value alone.
        /// </summary>
        internal const byte COM_MSG_TO_PC_1 = 0x01;
        internal const byte COM_MSG_TO_PC_2 = 0x02;
        internal const byte COM_MSG_TO_PC_3 = 0x03;
        internal const byte COM_MSG_TO_PC_4 = 0x04;
        internal const byte COM_MSG_TO_PC_5 = 0x05;
        internal const byte COM_MSG_TO_PC_6 = 0x06;
        internal const byte COM_MSG_TO_PC_7 = 0x07;
        internal const byte COM_MSG_TO_PC_8 = 0x08;
        internal const byte COM_MSG_TO_PC_9 = 0x09;
        internal const byte COM_MSG_TO_PC_10 = 0x0a;
        internal const byte COM_MSG_TO_PC_11 = 0x0b;
        internal const byte COM_MSG_TO_PC_12 = 0x0c;
        internal const byte COM_MSG_TO_PC_13 = 0x0d;
        internal const byte COM_MSG_TO_PC_14 = 0x0e;
        internal const byte COM_MSG_TO_PC_15 = 0x0f;
        internal const byte COM_MSG_TO_PC_16 = 0x10;
        internal const byte COM_MSG_TO_PC_17 = 0x11;
        internal const byte COM_MSG_TO_PC_18 = 0x12;
        internal const byte COM_MSG_TO_PC_19 = 0x13;
        internal const byte COM_MSG_TO_PC_20 = 0x14;
        internal const byte COM_MSG_TO_PC_21 = 0x15;
        internal const byte COM_MSG_TO_PC_22 = 0x16;
        internal const byte COM_MSG_TO_PC_23 = 0x17;
        internal const byte COM_MSG_TO_PC_24 = 0x18;
        internal const byte COM_MSG_TO_PC_25 = 0x19;
        internal const byte COM_MSG_TO_PC_26 = 0x1a;
        internal const byte COM_MSG_TO_PC_27 = 0x1b;
        internal const byte COM_MSG_TO_PC_28 = 0x1c;
        internal const byte COM_MSG_TO_PC_29 = 0x1d;
        internal const byte COM_MSG_TO_PC_30 = 0x1e;
        internal const byte COM_MSG_TO_PC_31 = 0x1f;
        internal const byte COM_MSG_TO_PC_32 = 0x20;
        internal const byte COM_MSG_TO_PC_33 = 0x21;
        internal const byte COM_MSG_TO_PC_34 = 0x22;
        internal const byte COM_MSG_TO_PC_35 = 0x23;
        internal const byte COM_MSG_TO_PC_36 = 0x24;
        internal const byte COM_MSG_TO_PC_37 = 0x25;
        internal const byte COM_MSG_TO_PC_38 = 0x26;
        internal const byte COM_MSG_TO_PC_39 = 0x27;
        internal const byte COM_MSG_TO_PC_40 = 0x28;
        internal const byte COM_MSG_TO_PC_41 = 0x29;
        internal const byte COM_MSG_TO_PC_42 = 0x2a;
        internal const byte COM_MSG_TO_PC_43 = 0x2b;
        internal const byte COM_MSG_TO_PC_44 = 0x2c;
        internal const byte COM_MSG_TO_PC_45 = 0x2d;
        internal const byte COM_MSG_TO_PC_46 = 0x2e;
        internal const byte COM_MSG_TO_PC_47 = 0x2f;
        internal const byte COM_MSG_TO_PC_48 = 0x30;
        internal const byte COM_MSG_TO_PC_49 = 0x31;
        internal const byte COM_MSG_TO_PC_50 = 0x32;
        internal const byte COM_MSG_TO_PC_51 = 0x33;
        internal const byte COM_MSG_TO_PC_52 = 0x34;
        internal const byte COM_MSG_TO_PC_53 = 0x35;
        internal const byte COM_MSG_TO_PC_54 = 0x36;
        internal const byte COM_MSG_TO_PC_55 = 0x37;
        internal const byte COM_MSG_TO_PC_56 = 0x38;
        internal const byte COM_MSG_TO_PC_57 = 0x39;
        internal const byte COM_MSG_TO_PC_58 = 0x3a;
        internal const byte COM_MSG_TO_PC_59 = 0x3b;
        internal const byte COM_MSG_TO_PC_60 = 0x3c;
        internal const byte COM_MSG_TO_PC_61 = 0x3d;
        internal const byte COM_MSG_TO_PC_62 = 0x3e;
        internal const byte COM_MSG_TO_PC_63 = 0x3f;
        internal const byte COM_MSG_TO_PC_64 = 0x40;
        internal const byte COM_MSG_TO_PC_65 = 0x41;
        internal const byte COM_MSG_TO_PC_66 = 0x42;
        internal const byte COM_MSG_TO_PC_67 = 0x43;
        internal const byte COM_MSG_TO_PC_68 = 0x44;
        internal const byte COM_MSG_TO_PC_69 = 0x45;
        internal const byte COM_MSG_TO_PC_70 = 0x46;
        internal const byte COM_MSG_TO_PC_71 = 0x47;
        internal const byte COM_MSG_TO_PC_72 = 0x48;
        internal const byte COM_MSG_TO_PC_73 = 0x49;
        internal const byte COM_MSG_TO_PC_74 = 0x4a;
        internal const byte COM_MSG_TO_PC_75 = 0x4b;
        internal const byte COM_MSG_TO_PC_76 = 0x4c;
        internal const byte COM_MSG_TO_PC_77 = 0x4d;
        internal const byte COM_MSG_TO_PC_78 = 0x4e;
        internal const byte COM_MSG_TO_PC_79 = 0x4f;
        internal const byte COM_MSG_TO_PC_80 = 0x50;
        internal const byte COM_MSG_TO_PC_81 = 0x51;
        internal const byte COM_MSG_TO_PC_82 = 0x52;
        internal const byte COM_MSG_TO_PC_83 = 0x53;
        internal const byte COM_MSG_TO_PC_84 = 0x54;
        internal const byte COM_MSG_TO_PC_85 = 0x55;
        internal const byte COM_MSG_TO_PC_86 = 0x56;
        internal const byte COM_MSG_TO_PC_87 = 0x57;
        internal const byte COM_MSG_TO_PC_88 = 0x58;
        internal const byte COM_MSG_TO_PC_89 = 0x59;
        internal const byte COM_MSG_TO_PC_90 = 0x5a;
        internal const byte COM_MSG_TO_PC_91 = 0x5b;
        internal const byte COM_MSG_TO_PC_92 = 0x5c;
        internal const byte COM_MSG_TO_PC_93 = 0x5d;
        internal const byte COM_MSG_TO_PC_94 = 0x5e;
        internal const byte COM_MSG_TO_PC_95 = 0x5f;
        internal const byte COM_MSG_TO_PC_96 = 0x60;
        internal const byte COM_MSG_TO_PC_97 = 0x61;
        internal const byte COM_MSG_TO_PC_98 = 0x62;
        internal const byte COM_MSG_TO_PC_99 = 0x63;
        internal const byte COM_MSG_TO_PC_100 = 0x64;
        internal const byte COM_MSG_TO_PC_101 = 0x65;
        internal const byte COM_MSG_TO_PC_102 = 0x66;
        internal const byte COM_MSG_TO_PC_103 = 0x67;
        internal const byte COM_MSG_TO_PC_104 = 0x68;
        internal const byte COM_MSG_TO_PC_105 = 0x69;
        internal const byte COM_MSG_TO_PC_106 = 0x6a;
        internal const byte COM_MSG_TO_PC_107 = 0x6b;
        internal const byte COM_MSG_TO_PC_108 = 0x6c;
        internal const byte COM_MSG_TO_PC_109 = 0x6d;
        internal const byte COM_MSG_TO_PC_110 = 0x6e;
        internal const byte COM_MSG_TO_PC_111 = 0x6f;
        internal const byte COM_MSG_TO_PC_112 = 0x70;
        internal const byte COM_MSG_TO_PC_113 = 0x71;
        internal const byte COM_MSG_TO_PC_114 = 0x72;
        internal const byte COM_MSG_TO_PC_115 = 0x73;
        internal const byte COM_MSG_TO_PC_116 = 0x74;
        internal const byte COM_MSG_TO_PC_117 = 0x75;
        internal const byte COM_MSG_TO_PC_118 = 0x76;
        internal const byte COM_MSG_TO_PC_119 = 0x77;
        internal const byte COM_MSG_TO_PC_120 = 0x78;
        internal const byte COM_MSG_TO_PC_121 = 0x79;
        internal const byte COM_MSG_TO_PC_122 = 0x7a;
        internal const byte COM_MSG_TO_PC_123 = 0x7b;
        internal const byte COM_MSG_TO_PC_124 = 0x7c;
        internal const byte COM_MSG_TO_PC_125 = 0x7d;
        internal const byte COM_MSG_TO_PC_126 = 0x7e;
        internal const byte COM_MSG_TO_PC_127 = 0x7f;
        internal const byte COM_MSG_TO_PC_128 = 0x80;
        internal const byte COM_MSG_TO_PC_129 = 0x81;
        internal const byte COM_MSG_TO_PC_130 = 0x82;
        internal const byte COM_MSG_TO_PC_131 = 0x83;
        internal const byte COM_MSG_TO_PC_132 = 0x84;
        internal const byte COM_MSG_TO_PC_133 = 0x85;
        internal const byte COM_MSG_TO_PC_134 = 0x86;
        internal const byte COM_MSG_TO_PC_135 = 0x87;
        internal const byte COM_MSG_TO_PC_136 = 0x88;
        internal const byte COM_MSG_TO_PC_137 = 0x89;
        internal const byte COM_MSG_TO_PC_138 = 0x8a;
        internal const byte COM_MSG_TO_PC_139 = 0x8b;
        internal const byte COM_MSG_TO_PC_140 = 0x8c;
        internal const byte COM_MSG_TO_PC_141 = 0x8d;
        internal const byte COM_MSG_TO_PC_142 = 0x8e;
        internal const byte COM_MSG_TO_PC_143 = 0x8f;
        internal const byte COM_MSG_TO_PC_144 = 0x90;
        internal const byte COM_MSG_TO_PC_145 = 0x91;
        internal const byte COM_MSG_TO_PC_146 = 0x92;
        internal const byte COM_MSG_TO_PC_147 = 0x93;
        internal const byte COM_MSG_TO_PC_148 = 0x94;
        internal const byte COM_MSG_TO_PC_149 = 0x95;
        internal const byte COM_MSG_TO_PC_150 = 0x96;
        internal const byte COM_MSG_TO_PC_151 = 0x97;
        internal const byte COM_MSG_TO_PC_152 = 0x98;
        internal const byte COM_MSG_TO_PC_153 = 0x99;
        internal const byte COM_MSG_TO_PC_154 = 0x9a;
        internal const byte COM_MSG_TO_PC_155 = 0x9b;
        internal const byte COM_MSG_TO_PC_156 = 0x9c;
        internal const byte COM_MSG_TO_PC_157 = 0x9d;
        internal const byte COM_MSG_TO_PC_158 = 0x9e;
        internal const byte COM_MSG_TO_PC_159 = 0x9f;
        internal const byte COM_MSG_TO_PC_160 = 0xa0;
        internal const byte COM_MSG_TO_PC_161 = 0xa1;
        internal const byte COM_MSG_TO_PC_162 = 0xa2;
        internal const byte COM_MSG_TO_PC_163 = 0xa3;
        internal const byte COM_MSG_TO_PC_164 = 0xa4;
        internal const byte COM_MSG_TO_PC_165 = 0xa5;
        internal const byte COM_MSG_TO_PC_166 = 0xa6;
        internal const byte COM_MSG_TO_PC_167 = 0xa7;
        internal const byte COM_MSG_TO_PC_168 = 0xa8;
        internal const byte COM_MSG_TO_PC_169 = 0xa9;
        internal const byte COM_MSG_TO_PC_170 = 0xaa;
        internal const byte COM_MSG_TO_PC_171 = 0xab;
        internal const byte COM_MSG_TO_PC_172 = 0xac;
        internal const byte COM_MSG_TO_PC_173 = 0xad;
        internal const byte COM_MSG_TO_PC_174 = 0xae;
        internal const byte COM_MSG_TO_PC_175 = 0xaf;
        internal const byte COM_MSG_TO_PC_176 = 0xb0;
        internal const byte COM_MSG_TO_PC_177 = 0xb1;
        internal const byte COM_MSG_TO_PC_178 = 0xb2;
        internal const byte COM_MSG_TO_PC_179 = 0xb3;
        internal const byte COM_MSG_TO_PC_180 = 0xb4;
        internal const byte COM_MSG_TO_PC_181 = 0xb5;
        internal const byte COM_MSG_TO_PC_182 = 0xb6;
        internal const byte COM_MSG_TO_PC_183 = 0xb7;
        internal const byte COM_MSG_TO_PC_184 = 0xb8;
        internal const byte COM_MSG_TO_PC_185 = 0xb9;
        internal const byte COM_MSG_TO_PC_186 = 0xba;
        internal const byte COM_MSG_TO_PC_187 = 0xbb;
        internal const byte COM_MSG_TO_PC_188 = 0xbc;
        internal const byte COM_MSG_TO_PC_189 = 0xbd;
        internal const byte COM_MSG_TO_PC_190 = 0xbe;
        internal const byte COM_MSG_TO_PC_191 = 0xbf;
        internal const byte COM_MSG_TO_PC_192 = 0xc0;
        internal const byte COM_MSG_TO_PC_193 = 0xc1;
        internal const byte COM_MSG_TO_PC_194 = 0xc2;
        internal const byte COM_MSG_TO_PC_195 = 0xc3;
        internal const byte COM_MSG_TO_PC_196 = 0xc4;
        internal const byte COM_MSG_TO_PC_197 = 0xc5;
        internal const byte COM_MSG_TO_PC_198 = 0xc6;
        internal const byte COM_MSG_TO_PC_199 = 0xc7;
        internal const byte COM_MSG_TO_PC_200 = 0xc8;
        internal const byte COM_MSG_TO_PC_201 = 0xc9;
        internal const byte COM_MSG_TO_PC_202 = 0xca;
        internal const byte COM_MSG_TO_PC_203 = 0xcb;
        internal const byte COM_MSG_TO_PC_204 = 0xcc;
        internal const byte COM_MSG_TO_PC_205 = 0xcd;
        internal const byte COM_MSG_TO_PC_206 = 0xce;
        internal const byte COM_MSG_TO_PC_207 = 0xcf;
        internal const byte COM_MSG_TO_PC_208 = 0xd0;
        internal const byte COM_MSG_TO_PC_209 = 0xd1;
        internal const byte COM_MSG_TO_PC_210 = 0xd2;
        internal const byte COM_MSG_TO_PC_211 = 0xd3;
        internal const byte COM_MSG_TO_PC_212 = 0xd4;
        internal const byte COM_MSG_TO_PC_213 = 0xd5;
        internal const byte COM_MSG_TO_PC_214 = 0xd6;
        internal const byte COM_MSG_TO_PC_215 = 0xd7;
        internal const byte COM_MSG_TO_PC_216 = 0xd8;
        internal const byte COM_MSG_TO_PC_217 = 0xd9;
        internal const byte COM_MSG_TO_PC_218 = 0xda;
        internal const byte COM_MSG_TO_PC_219 = 0xdb;
        internal const byte COM_MSG_TO_PC_220 = 0xdc;
        internal const byte COM_MSG_TO_PC_221 = 0xdd;
        internal const byte COM_MSG_TO_PC_222 = 0xde;
        internal const byte COM_MSG_TO_PC_223 = 0xdf;
        internal const byte COM_MSG_TO_PC_224 = 0xe0;
        internal const byte COM_MSG_TO_PC_225 = 0xe1;
        internal const byte COM_MSG_TO_PC_226 = 0xe2;
        internal const byte COM_MSG_TO_PC_227 = 0xe3;
        internal const byte COM_MSG_TO_PC_228 = 0xe4;
        internal const byte COM_MSG_TO_PC_229 = 0xe5;
        internal const byte COM_MSG_TO_PC_230 = 0xe6;
        internal const byte COM_MSG_TO_PC_231 = 0xe7;
        internal const byte COM_MSG_TO_PC_232 = 0xe8;
        internal const byte COM_MSG_TO_PC_233 = 0xe9;
        internal const byte COM_MSG_TO_PC_234 = 0xea;
        internal const byte COM_MSG_TO_PC_235 = 0xeb;
        internal const byte COM_MSG_TO_PC_236 = 0xec;
        internal const byte COM_MSG_TO_PC_237 = 0xed;
        internal const byte COM_MSG_TO_PC_238 = 0xee;
        internal const byte COM_MSG_TO_PC_239 = 0xef;
        internal const byte COM_MSG_TO_PC_240 = 0xf0;
        internal const byte COM_MSG_TO_PC_241 = 0xf1;
        internal const byte COM_MSG_TO_PC_242 = 0xf2;
        internal const byte COM_MSG_TO_PC_243 = 0xf3;
        internal const byte COM_MSG_TO_PC_244 = 0xf4;
        internal const byte COM_MSG_TO_PC_245 = 0xf5;
        internal const byte COM_MSG_TO_PC_246 = 0xf6;
        internal const byte COM_MSG_TO_PC_247 = 0xf7;
        internal const byte COM_MSG_TO_PC_248 = 0xf8;
        internal const byte COM_MSG_TO_PC_249 = 0xf9;
        internal const byte COM_MSG_TO_PC_250 = 0xfa;
        internal const byte COM_MSG_TO_PC_251 = 0xfb;

        //OPERATING MODES
        internal const byte CONFIG_NO_GUI = 0x00;
        /// <summary>
        /// The mode values 0 to 4 are distinct within this group. They overlap InterfaceType,
        /// though: CONFIG_SPI and CONFIG_UART share 1 and 2 with SPI and UART, while CONFIG_IOs (3)
        /// shares its value with InterfaceType.I2C. The two sets must not be compared against each
        /// other.
        /// </summary>
        internal const byte CONFIG_SPI = 0x01;
        internal const byte CONFIG_UART = 0x02;
        internal const byte CONFIG_IOs = 0x03;
        internal const byte CONFIG_SPI_BUF = 0x04;

        /// <summary>
        /// The SPI control bytes B0 to B3 rise by 1, from 0x01 to 0x04. Values are reused across
        /// groups: B1 (0x02) equals COM_CONTROL_IOs_B0, and B3 (0x04) equals COM_CONTROL_IOs_B1.
        /// </summary>
        internal const byte COM_CONTROL_SPI_B0 = 0x01;
        internal const byte COM_CONTROL_SPI_B1 = 0x02;
        internal const byte COM_CONTROL_SPI_B2 = 0x03;
        internal const byte COM_CONTROL_SPI_B3 = 0x04;

        /// <summary>
        /// The UART control bytes rise by 10, from 0x0a to 0x28. B1 (0x14) equals
        /// COM_CONTROL_SPI_BUF_B0, and B3 (0x28) equals COM_CONTROL_SPI_BUF_B1, so a byte value
        /// alone does not identify its group.
        /// </summary>
        internal const byte COM_CONTROL_UART_B0 = 0x0a;
        internal const byte COM_CONTROL_UART_B1 = 0x14;
        internal const byte COM_CONTROL_UART_B2 = 0x1e;
        internal const byte COM_CONTROL_UART_B3 = 0x28;

        /// <summary>
        /// The IO control bytes rise by 2, from 0x02 to 0x08, and two of them reappear in the SPI
        /// group: 0x02 is SPI_B1 and 0x04 is SPI_B3.
        /// </summary>
        internal const byte COM_CONTROL_IOs_B0 = 0x02;
        internal const byte COM_CONTROL_IOs_B1 = 0x04;
        internal const byte COM_CONTROL_IOs_B2 = 0x06;
        internal const byte COM_CONTROL_IOs_B3 = 0x08;

        /// <summary>
        /// The SPI buffer control bytes rise by 0x14 (20), from 0x14 to 0x50. The lower two repeat
        /// UART_B1 and UART_B3.
        /// </summary>
        internal const byte COM_CONTROL_SPI_BUF_B0 = 0x14;
        internal const byte COM_CONTROL_SPI_BUF_B1 = 0x28;
        internal const byte COM_CONTROL_SPI_BUF_B2 = 0x3c;
        internal const byte COM_CONTROL_SPI_BUF_B3 = 0x50;

        /// <summary>
        /// SPI allows four send boxes, the same count as the four COM_CONTROL_SPI_B0 to B3 codes,
        /// while UART allows only one.
        /// </summary>
        internal const byte CONFIG_MAX_SEND_BOXES_SPI = 4;
        internal const byte CONFIG_MAX_SEND_BOXES_UART = 1;

        //EXCEL PARAMETER
        internal const string EXCEL_PARAMETER1 = "Firmware:";
        internal const string EXCEL_PARAMETER2 = "TimeDate:";

        //CONVERTER COMMUNICATION
        internal const int COM_DELAY_BETWEEN_COMMANDS = 20;
        /// <summary>
        /// None of these delays states a unit. The fast configuration delay (10) is a quarter of
        /// the normal one (40), and the gap between messages equals the configuration gap, both 40.
        /// </summary>
        internal const int COM_DELAY_BETWEEN_CONF_MSG = 40;
        internal const int COM_DELAY_BETWEEN_CONF_MSG_FAST = 10;
        internal const int COM_DELAY_BETWEEN_MSG = 40;

        //FIRMWARE VERSION
        internal const string firmwareVs = "0.9";

        //COMMUNICATION
        internal const int CONFIG_LOADING_SPI = 0;
        /// <summary>
        /// The loading steps for SPI, UART and IOs are 0, 1 and 2, and the settings step jumps to
        /// 100. CONFIG_LOADING_SECURE_COUNTER is also 100, so a comparison against one of them also
        /// matches the other. Each *_MSG string pairs with the step of the same name.
        /// </summary>
        internal const int CONFIG_LOADING_UART = 1;
        internal const int CONFIG_LOADING_IOs = 2;
        internal const int CONFIG_LOADING_SETTINGS = 100;
        internal const int CONFIG_LOADING_SECURE_COUNTER = 100;
        internal const string CONFIG_LOADING_SPI_MSG = "Loading SPI configuration";
        internal const string CONFIG_LOADING_UART_MSG = "Loading UART configuration";
        internal const string CONFIG_LOADING_IOs_MSG = "Loading IO configuration";
        internal const string CONFIG_LOADING_SETTINGS_MSG = "Loading Settings";

        //SERIAL PORT STATUS
        internal const int COM_CON_STATUS_NOT_CONNECTED = 0;
        /// <summary>
        /// The status values 0 to 7 are distinct. The loading steps are consecutive, with
        /// LOADING_CONFIG_n = 4 + n; for example, LOADING_CONFIG_2 = 6 is the IO step. FINISHED (3)
        /// sits below that run, so "loading in progress" is the range 4 to 7.
        /// </summary>
        internal const int COM_CON_STATUS_CONNECTED = 1;        //default configuration loaded from XML
        internal const int COM_CON_STATUS_SELECTING_PORT = 2;   //selecting com port
        internal const int COM_CON_STATUS_LOADING_CONFIG_FINISHED = 3;    //reading config from the master device - configuration finished
        internal const int COM_CON_STATUS_LOADING_CONFIG_0 = 4;    //reading config from the master device - loading SPI config
        internal const int COM_CON_STATUS_LOADING_CONFIG_1 = 5;    //reading config from the master device - loading UART config
        internal const int COM_CON_STATUS_LOADING_CONFIG_2 = 6;    //reading config from the master device - loading IOs config
        internal const int COM_CON_STATUS_LOADING_CONFIG_3 = 7;    //reading config from the master device - loading Settings

        //INTERNAL FONT SIZE
        internal const float GUI_FONT_SIZE_TEXTBOX = 8.25f;

        //XML CONFIG FILE
        internal const string GUI_XML_FILE_PATH = @"..//ConfigFiles//ConverterConfig.xml";

        //CONVERTER DEFAULT CONFIGURATION VARIABLES
        internal int activeInterface;
        /// <summary>
        /// The constructor fills these default fields straight from the XML and does not change
        /// them afterwards. Only defaultConfigGeneratorOUT is never read from the file, so its
        /// SQUARE_OUT_STATE stays 0.
        /// </summary>
        internal SPIconfig defaultConfigSPI;
        internal UARTconfig defaultConfigUART;
        internal GPIOconfig defaultConfigGPIOs;
        internal ANALOG_OUTconfig defaultConfigAnalogOUT;
        internal GENERATOR_OUTconfig defaultConfigGeneratorOUT;
        internal ANALOG_INconfig defaultConfigAnalogIN;
        internal ConfigIOs defaultConfigIOs;
        internal BoardConfig defaultBoardConfig;
        internal TabPageIOsText defaultTabPageIOsText;
        internal SequenceConfig defaultConfigSeq;

        //CONVERTER CURRENT CONFIGURATION VARIABLES
        internal SPIconfig currentConfigSPI;
        /// <summary>
        /// The constructor fills these from the matching default* fields at its end.
        /// currentConfigGeneratorOUT is never assigned and stays 0. AnalogIN, ConfigIOs and
        /// TabPageIOsText have no current counterpart, so only their default* copies exist.
        /// </summary>
        internal UARTconfig currentConfigUART;
        internal GPIOconfig currentConfigGPIOs;
        internal ANALOG_OUTconfig currentConfigAnalogOUT;
        internal GENERATOR_OUTconfig currentConfigGeneratorOUT;
        internal BoardConfig currentBoardConfig;
        internal SequenceConfig currentConfigSeq;

        //CONVERTER DEFAULT CONFIGURATION STRUCTS
        //SPI
        internal struct SPIconfig
        {
            /// <summary>
            /// All five values come from int.Parse with no range check. For example, a CPOL of 2 or
            /// a negative speed is stored exactly as written in the file.
            /// </summary>
            internal int CPOL;
            internal int CPHA;
            internal int length;
            internal int startBit;
            internal int speed;
        }

        //UART
        internal struct UARTconfig
        {
            /// <summary>
            /// The value fields come from the file's configUART section, while speedBytes does not.
            /// speed is a uint, so a negative value in the file fails to parse and ends the load
            /// with Error 258.
            /// </summary>
            internal int parity;       //none, even, odd, mark, space
            internal int handshake;    //RTS/CTS
            internal int length;       //8b, 7b, 6b, 5b
            internal int stopBits;
            internal uint speed;
            internal UARTspeed speedBytes;
            internal int startBit;
        }
        /// <summary>
        /// The constructor sets all four bytes to 0 whatever the speed is. For example, a file
        /// speed of 115200 still leaves byte0 through byte3 at 0, and the current copy inherits
        /// those zeros.
        /// </summary>
        internal struct UARTspeed
        {
            internal byte byte0;
            internal byte byte1;
            internal byte byte2;
            internal byte byte3;
        }

        //GPIOs
        internal struct GPIOconfig
        {
            /// <summary>
            /// The nine direction fields come from configGPIOs/direction. GPIO_0 to GPIO_7 must be
            /// present, while a missing GPIO_8 element gives 0 instead of an error.
            /// </summary>
            internal int GPIO_0_DIR;
            internal int GPIO_1_DIR;
            internal int GPIO_2_DIR;
            internal int GPIO_3_DIR;
            internal int GPIO_4_DIR;
            internal int GPIO_5_DIR;
            internal int GPIO_6_DIR;
            internal int GPIO_7_DIR;
            internal int GPIO_8_DIR;

            /// <summary>
            /// The state fields come from configGPIOs/state and follow the same rule: GPIO_8 is
            /// optional and falls back to 0, while the other eight are required.
            /// </summary>
            internal int GPIO_0_STATE;
            internal int GPIO_1_STATE;
            internal int GPIO_2_STATE;
            internal int GPIO_3_STATE;
            internal int GPIO_4_STATE;
            internal int GPIO_5_STATE;
            internal int GPIO_6_STATE;
            internal int GPIO_7_STATE;
            internal int GPIO_8_STATE;

            /// <summary>
            /// Both periods come from configGPIOs/refreshPeriod by element name, so their order in
            /// the file does not matter. They are not copied into currentConfigGPIOs, so there they
            /// stay 0.
            /// </summary>
            internal int refreshPeriodDigital;
            internal int refreshPeriodAnalog;
        }

        //ANALOG OUTs
        internal struct ANALOG_OUTconfig
        {
            /// <summary>
            /// Each of the four analog output states is required in configAnalogOUTs. A missing or
            /// non-integer one ends the load with Error 261.
            /// </summary>
            internal int AN_OUT_0_STATE;
            internal int AN_OUT_1_STATE;
            internal int AN_OUT_2_STATE;
            internal int AN_OUT_3_STATE;
        }

        //ANALOG INs
        internal struct ANALOG_INconfig
        {
            /// <summary>
            /// The eight ratios are parsed with the fr-FR culture and only a decimal point allowed.
            /// A text that does not parse, such as "0.5" written with a dot, leaves the ratio at 0
            /// without any error. "0,5" parses to 0.5.
            /// </summary>
            internal float AN_IN_RATIO_0;
            internal float AN_IN_RATIO_1;
            internal float AN_IN_RATIO_2;
            internal float AN_IN_RATIO_3;
            internal float AN_IN_RATIO_4;
            internal float AN_IN_RATIO_5;
            internal float AN_IN_RATIO_6;
            internal float AN_IN_RATIO_7;
        }

        //Square generator OUT
        internal struct GENERATOR_OUTconfig
        {
            /// <summary>
            /// No XML section feeds this struct, so both the default and current instances hold 0.
            /// </summary>
            internal int SQUARE_OUT_STATE;
        }

        //ConfigIOs
        internal struct ConfigIOs
        {
            /// <summary>
            /// The three enable flags are plain ints from configIOs. Nothing here limits them to 0
            /// or 1.
            /// </summary>
            internal int GPIOs_ENABLE;
            internal int AN_INs_ENABLE;
            internal int AN_OUTs_ENABLE;
        }

        //BoardConfig
        internal struct BoardConfig
        {
            /// <summary>
            /// These four floats use the same fr-FR parse as the analog input ratios. "3,3" gives
            /// 3.3, while "3.3" or " 3,3" with a leading space leaves the field at 0.
            /// </summary>
            internal float ADC_REF;
            internal float DAC_REF;
            internal float ADC_RES;
            internal float DAC_RES;
        }

        //tabPageIOsText
        internal struct TabPageIOsText
        {
            /// <summary>
            /// The label strings keep the raw InnerXml of their elements. Any of AN_IN_0 to AN_IN_7
            /// that is missing stops the load with Error 265.
            /// </summary>
            internal string AN_IN_0;
            internal string AN_IN_1;
            internal string AN_IN_2;
            internal string AN_IN_3;
            internal string AN_IN_4;
            internal string AN_IN_5;
            internal string AN_IN_6;
            internal string AN_IN_7;

            /// <summary>
            /// The four analog output labels are required, the same as the input labels.
            /// </summary>
            internal string AN_OUT_0;
            internal string AN_OUT_1;
            internal string AN_OUT_2;
            internal string AN_OUT_3;

            /// <summary>
            /// GPIO_0 to GPIO_7 are required. Only GPIO_8 has a fallback, the literal text
            /// "GPIO_8".
            /// </summary>
            internal string GPIO_0;
            internal string GPIO_1;
            internal string GPIO_2;
            internal string GPIO_3;
            internal string GPIO_4;
            internal string GPIO_5;
            internal string GPIO_6;
            internal string GPIO_7;
            internal string GPIO_8;
        }

        //SequenceConfig
        internal struct SequenceConfig
        {
            /// <summary>
            /// These three come from configSequence when that section exists and are 0 when it does
            /// not.
            /// </summary>
            internal int triggGPIO;
            internal int triggEvent;
            internal int sequence;
            /// <summary>
            /// The constructor never writes the nine *_OLD fields, so they are 0 in both
            /// defaultConfigSeq and currentConfigSeq after loading.
            /// </summary>
            internal int GPIO_0_STATE_OLD;
            internal int GPIO_1_STATE_OLD;
            internal int GPIO_2_STATE_OLD;
            internal int GPIO_3_STATE_OLD;
            internal int GPIO_4_STATE_OLD;
            internal int GPIO_5_STATE_OLD;
            internal int GPIO_6_STATE_OLD;
            internal int GPIO_7_STATE_OLD;
            internal int GPIO_8_STATE_OLD;
        }

        /// <summary>
        /// Reads every section in a fixed order, each in its own try block. On any SystemException
        /// a block shows a modal message box and then throws ArgumentException with a
        /// block-specific code such as "Error 257". The caller therefore receives the exception
        /// only after the user closes the box, and the original exception is not kept. Blocks run
        /// one after another, so a fault in an early section stops the load before later sections
        /// are read. The current* copies are made last, only after every section has loaded.
        /// </summary>
        internal DefaultConfig(string xmlFilePath)
        {
            // A new document is created on each construction, so nothing is kept from an earlier
            // instance or an earlier file.
            XmlDocument doc = new XmlDocument();
            XmlNodeList nodeList;
            XmlNode rootNode;
            XmlNode childNode;

            //Check if the file exists
            try
            {
                // Any SystemException from Load lands in this catch. That includes a missing file
                // and markup that fails to parse, since XmlException derives from SystemException.
                // Both show the same "not found" text.
                doc.Load(xmlFilePath);
            }
            catch (SystemException)
            {
                // The box is shown before the throw, so a caller that catches the
                // ArgumentException still sees the dialog first.
                MessageBox.Show("XML Configuration File Not Found!");
                throw new ArgumentException("File not found");
            }

            // The XPath strings below all begin with "/", so they resolve from the document root
            // rather than from this node. The root element must be named device for any of them to
            // match.
            rootNode = doc.DocumentElement;



            //////////////////////////////////////////////////////Load general configuration

            try
            {
                // SelectSingleNode returns null when the element is absent, and reading InnerXml
                // then throws NullReferenceException, caught as Error 256. int.Parse allows
                // surrounding whitespace and a sign, so " 2 " gives 2, but "2.0" throws
                // FormatException.
                childNode = rootNode.SelectSingleNode("/device/configuration/parameters/activeInterface");
                activeInterface = int.Parse(childNode.InnerXml);
            }
            catch (SystemException)
            {
                MessageBox.Show("XML Format deviation - Error 256!");
                throw new ArgumentException("Error 256");
            }

            try
            {
                // Item(0) takes the first configSPI element and ignores any later duplicates. With
                // no match, Item(0) returns null, and the indexer below throws
                // NullReferenceException, reported as Error 257.
                nodeList = rootNode.SelectNodes("/device/configuration/parameters/configSPI");
                childNode = nodeList.Item(0);
                defaultConfigSPI = new SPIconfig();
                // The string indexer returns the first child element with that name, or null. A
                // missing CPOL, CPHA, length, startBit or speed therefore fails with a
                // NullReferenceException rather than a parse error, and both cases lead to Error
                // 257.
                defaultConfigSPI.CPOL = int.Parse(childNode["CPOL"].InnerXml);
                defaultConfigSPI.CPHA = int.Parse(childNode["CPHA"].InnerXml);
                defaultConfigSPI.length = int.Parse(childNode["length"].InnerXml);
                defaultConfigSPI.startBit = int.Parse(childNode["startBit"].InnerXml);
                defaultConfigSPI.speed = int.Parse(childNode["speed"].InnerXml);
            }
            catch (SystemException)
            {
                MessageBox.Show("XML Format deviation - Error 257!");
                throw new ArgumentException("Error 257");
            }

            try
            {
                nodeList = rootNode.SelectNodes("/device/configuration/parameters/configUART");
                childNode = nodeList.Item(0);
                defaultConfigUART = new UARTconfig();
                defaultConfigUART.parity = int.Parse(childNode["parity"].InnerXml);
                defaultConfigUART.handshake = int.Parse(childNode["handshake"].InnerXml);
                defaultConfigUART.length = int.Parse(childNode["length"].InnerXml);
                defaultConfigUART.stopBits = int.Parse(childNode["stopBits"].InnerXml);
                // uint.Parse rejects a negative text such as "-9600" with OverflowException. That
                // derives from SystemException, so it is caught here and reported as Error 258.
                defaultConfigUART.speed = uint.Parse(childNode["speed"].InnerXml);
                // The speed bytes are reset to 0 rather than split from speed. Changing speed
                // later does not update them on its own.
                defaultConfigUART.speedBytes.byte0 = 0;
                defaultConfigUART.speedBytes.byte1 = 0;
                defaultConfigUART.speedBytes.byte2 = 0;
                defaultConfigUART.speedBytes.byte3 = 0;
                defaultConfigUART.startBit = int.Parse(childNode["startBit"].InnerXml);
            }
            catch (SystemException)
            {
                MessageBox.Show("XML Format deviation - Error 258!");
                throw new ArgumentException("Error 258");
            }

            try
            {
                // new GPIOconfig() here clears the whole struct, so it has to run before the state
                // and refresh blocks. Those blocks write into the same struct without re-creating
                // it, and moving this block after them would wipe their values back to 0.
                nodeList = rootNode.SelectNodes("/device/configuration/parameters/configGPIOs/direction");
                childNode = nodeList.Item(0);
                defaultConfigGPIOs = new GPIOconfig();
                defaultConfigGPIOs.GPIO_0_DIR = int.Parse(childNode["GPIO_0"].InnerXml);
                defaultConfigGPIOs.GPIO_1_DIR = int.Parse(childNode["GPIO_1"].InnerXml);
                defaultConfigGPIOs.GPIO_2_DIR = int.Parse(childNode["GPIO_2"].InnerXml);
                defaultConfigGPIOs.GPIO_3_DIR = int.Parse(childNode["GPIO_3"].InnerXml);
                defaultConfigGPIOs.GPIO_4_DIR = int.Parse(childNode["GPIO_4"].InnerXml);
                defaultConfigGPIOs.GPIO_5_DIR = int.Parse(childNode["GPIO_5"].InnerXml);
                defaultConfigGPIOs.GPIO_6_DIR = int.Parse(childNode["GPIO_6"].InnerXml);
                defaultConfigGPIOs.GPIO_7_DIR = int.Parse(childNode["GPIO_7"].InnerXml);
                // A missing GPIO_8 element is allowed, and its direction becomes 0. Any other
                // missing GPIO_n element throws and is reported as Error 259.
                if (childNode["GPIO_8"] != null)
                {
                    defaultConfigGPIOs.GPIO_8_DIR = int.Parse(childNode["GPIO_8"].InnerXml);
                }
                else
                {
                    defaultConfigGPIOs.GPIO_8_DIR = 0;
                }
            }
            catch (SystemException)
            {
                MessageBox.Show("XML Format deviation - Error 259!");
                throw new ArgumentException("Error 259");
            }

            try
            {
                // This block fills the state fields of the struct created in the direction block,
                // keeping the directions already loaded.
                nodeList = rootNode.SelectNodes("/device/configuration/parameters/configGPIOs/state");
                childNode = nodeList.Item(0);
                defaultConfigGPIOs.GPIO_0_STATE = int.Parse(childNode["GPIO_0"].InnerXml);
                defaultConfigGPIOs.GPIO_1_STATE = int.Parse(childNode["GPIO_1"].InnerXml);
                defaultConfigGPIOs.GPIO_2_STATE = int.Parse(childNode["GPIO_2"].InnerXml);
                defaultConfigGPIOs.GPIO_3_STATE = int.Parse(childNode["GPIO_3"].InnerXml);
                defaultConfigGPIOs.GPIO_4_STATE = int.Parse(childNode["GPIO_4"].InnerXml);
                defaultConfigGPIOs.GPIO_5_STATE = int.Parse(childNode["GPIO_5"].InnerXml);
                defaultConfigGPIOs.GPIO_6_STATE = int.Parse(childNode["GPIO_6"].InnerXml);
                defaultConfigGPIOs.GPIO_7_STATE = int.Parse(childNode["GPIO_7"].InnerXml);
                // The same optional rule applies to the GPIO_8 state, which falls back to 0 when
                // the element is absent.
                if (childNode["GPIO_8"] != null)
                {
                    defaultConfigGPIOs.GPIO_8_STATE = int.Parse(childNode["GPIO_8"].InnerXml);
                }
                else
                {
                    defaultConfigGPIOs.GPIO_8_STATE = 0;
                }

            }
            catch (SystemException)
            {
                MessageBox.Show("XML Format deviation - Error 260!");
                throw new ArgumentException("Error 260");
            }

            try
            {
                // Both refresh periods are required. A failure in this block reports the same
                // "Error 260" as the state block, so the message alone does not tell the two
                // sections apart.
                nodeList = rootNode.SelectNodes("/device/configuration/parameters/configGPIOs/refreshPeriod");
                childNode = nodeList.Item(0);
                defaultConfigGPIOs.refreshPeriodAnalog = int.Parse(childNode["refreshPeriodAnalog"].InnerXml);
                defaultConfigGPIOs.refreshPeriodDigital = int.Parse(childNode["refreshPeriodDigital"].InnerXml);

            }
            catch (SystemException)
            {
                MessageBox.Show("XML Format deviation - Error 260!");
                throw new ArgumentException("Error 260");
            }

            try
            {
                // All four AN_OUT_n elements must exist and hold integers. Otherwise the load ends
                // with Error 261.
                nodeList = rootNode.SelectNodes("/device/configuration/parameters/configAnalogOUTs");
                childNode = nodeList.Item(0);
                defaultConfigAnalogOUT = new ANALOG_OUTconfig();
                defaultConfigAnalogOUT.AN_OUT_0_STATE = int.Parse(childNode["AN_OUT_0"].InnerXml);
                defaultConfigAnalogOUT.AN_OUT_1_STATE = int.Parse(childNode["AN_OUT_1"].InnerXml);
                defaultConfigAnalogOUT.AN_OUT_2_STATE = int.Parse(childNode["AN_OUT_2"].InnerXml);
                defaultConfigAnalogOUT.AN_OUT_3_STATE = int.Parse(childNode["AN_OUT_3"].InnerXml);
            }
            catch (SystemException)
            {
                MessageBox.Show("XML Format deviation - Error 261!");
                throw new ArgumentException("Error 261");
            }

            try
            {
                // configSequence is optional as a whole. A fresh struct is created first, so every
                // field starts at 0 before either branch runs.
                nodeList = rootNode.SelectNodes("/device/configuration/parameters/configSequence");
                defaultConfigSeq = new SequenceConfig();

                // With at least one match, only the first section is read, and all three children
                // are then required. A missing triggGPIO, for example, throws and is reported as
                // Error 321.
                if (nodeList != null && nodeList.Count > 0)
                {
                    childNode = nodeList.Item(0);
                    defaultConfigSeq.triggGPIO = int.Parse(childNode["triggGPIO"].InnerXml);
                    defaultConfigSeq.triggEvent = int.Parse(childNode["triggEvent"].InnerXml);
                    defaultConfigSeq.sequence = int.Parse(childNode["sequence"].InnerXml);
                }
                else
                {
                    // With no configSequence section, the three values are set to 0 and no error
                    // is raised.
                    defaultConfigSeq.triggGPIO = 0;
                    defaultConfigSeq.triggEvent = 0;
                    defaultConfigSeq.sequence = 0;
                }

            }
            catch (SystemException)
            {
                MessageBox.Show("XML Format deviation - Error 321!");
                throw new ArgumentException("Error 321");
            }

            // AllowDecimalPoint alone permits digits and one decimal separator only. A sign,
            // leading or trailing spaces, thousands separators and exponents all make the parse
            // fail.
            NumberStyles style = NumberStyles.AllowDecimalPoint;
            // fr-FR uses a comma as its decimal separator, so "1,25" parses to 1.25 whatever
            // culture the machine runs under, while "1.25" does not parse.
            CultureInfo culture = CultureInfo.CreateSpecificCulture("fr-FR");

            try
            {
                nodeList = rootNode.SelectNodes("/device/configuration/parameters/configAnalogINs");
                childNode = nodeList.Item(0);
                defaultConfigAnalogIN = new ANALOG_INconfig();
                // When the text does not parse, TryParse sets the out field to 0 and raises no
                // exception. Error 262 therefore appears only when configAnalogINs or one of its
                // AN_IN_RATIO_n elements is missing.
                Single.TryParse(childNode["AN_IN_RATIO_0"].InnerXml, style, culture, out defaultConfigAnalogIN.AN_IN_RATIO_0);
                Single.TryParse(childNode["AN_IN_RATIO_1"].InnerXml, style, culture, out defaultConfigAnalogIN.AN_IN_RATIO_1);
                Single.TryParse(childNode["AN_IN_RATIO_2"].InnerXml, style, culture, out defaultConfigAnalogIN.AN_IN_RATIO_2);
                Single.TryParse(childNode["AN_IN_RATIO_3"].InnerXml, style, culture, out defaultConfigAnalogIN.AN_IN_RATIO_3);
                Single.TryParse(childNode["AN_IN_RATIO_4"].InnerXml, style, culture, out defaultConfigAnalogIN.AN_IN_RATIO_4);
                Single.TryParse(childNode["AN_IN_RATIO_5"].InnerXml, style, culture, out defaultConfigAnalogIN.AN_IN_RATIO_5);
                Single.TryParse(childNode["AN_IN_RATIO_6"].InnerXml, style, culture, out defaultConfigAnalogIN.AN_IN_RATIO_6);
                Single.TryParse(childNode["AN_IN_RATIO_7"].InnerXml, style, culture, out defaultConfigAnalogIN.AN_IN_RATIO_7);
            }
            catch (SystemException)
            {
                MessageBox.Show("XML Format deviation - Error 262!");
                throw new ArgumentException("Error 262");
            }

            try
            {
                // The three enable flags are required integers. A missing element or a non-integer
                // value is reported as Error 263.
                nodeList = rootNode.SelectNodes("/device/configuration/parameters/configIOs");
                childNode = nodeList.Item(0);
                defaultConfigIOs = new ConfigIOs();
                defaultConfigIOs.GPIOs_ENABLE = int.Parse(childNode["GPIOs_ENABLE"].InnerXml);
                defaultConfigIOs.AN_INs_ENABLE = int.Parse(childNode["AN_INs_ENABLE"].InnerXml);
                defaultConfigIOs.AN_OUTs_ENABLE = int.Parse(childNode["AN_OUTs_ENABLE"].InnerXml);
            }
            catch (SystemException)
            {
                MessageBox.Show("XML Format deviation - Error 263!");
                throw new ArgumentException("Error 263");
            }

            try
            {
                nodeList = rootNode.SelectNodes("/device/configuration/parameters/boardConfig");
                childNode = nodeList.Item(0);
                defaultBoardConfig = new BoardConfig();
                // These fields follow the same parse rules as the analog input ratios: "4,096"
                // gives 4.096, while an unparseable value leaves 0 with no error. A missing
                // element still throws and is reported as Error 264.
                Single.TryParse(childNode["DAC_REF"].InnerXml, style, culture, out defaultBoardConfig.DAC_REF);
                Single.TryParse(childNode["DAC_RES"].InnerXml, style, culture, out defaultBoardConfig.DAC_RES);
                Single.TryParse(childNode["ADC_REF"].InnerXml, style, culture, out defaultBoardConfig.ADC_REF);
                Single.TryParse(childNode["ADC_RES"].InnerXml, style, culture, out defaultBoardConfig.ADC_RES);
            }
            catch (SystemException)
            {
                MessageBox.Show("XML Format deviation - Error 264!");
                throw new ArgumentException("Error 264");
            }

            try
            {
                // The labels come from configuration/textStrings, not from
                // configuration/parameters like the other sections. The struct was never created
                // with new, but as a field it already exists with null strings that are filled in
                // here.
                nodeList = rootNode.SelectNodes("/device/configuration/textStrings/tabPageIOs");
                childNode = nodeList.Item(0);
                // InnerXml returns the raw markup, so escaped characters stay escaped. For
                // example, "A&amp;B" in the file is stored as "A&amp;B", not "A&B".
                defaultTabPageIOsText.AN_IN_0 = childNode["AN_IN_0"].InnerXml;
                defaultTabPageIOsText.AN_IN_1 = childNode["AN_IN_1"].InnerXml;
                defaultTabPageIOsText.AN_IN_2 = childNode["AN_IN_2"].InnerXml;
                defaultTabPageIOsText.AN_IN_3 = childNode["AN_IN_3"].InnerXml;
                defaultTabPageIOsText.AN_IN_4 = childNode["AN_IN_4"].InnerXml;
                defaultTabPageIOsText.AN_IN_5 = childNode["AN_IN_5"].InnerXml;
                defaultTabPageIOsText.AN_IN_6 = childNode["AN_IN_6"].InnerXml;
                defaultTabPageIOsText.AN_IN_7 = childNode["AN_IN_7"].InnerXml;

                defaultTabPageIOsText.AN_OUT_0 = childNode["AN_OUT_0"].InnerXml;
                defaultTabPageIOsText.AN_OUT_1 = childNode["AN_OUT_1"].InnerXml;
                defaultTabPageIOsText.AN_OUT_2 = childNode["AN_OUT_2"].InnerXml;
                defaultTabPageIOsText.AN_OUT_3 = childNode["AN_OUT_3"].InnerXml;

                defaultTabPageIOsText.GPIO_0 = childNode["GPIO_0"].InnerXml;
                defaultTabPageIOsText.GPIO_1 = childNode["GPIO_1"].InnerXml;
                defaultTabPageIOsText.GPIO_2 = childNode["GPIO_2"].InnerXml;
                defaultTabPageIOsText.GPIO_3 = childNode["GPIO_3"].InnerXml;
                defaultTabPageIOsText.GPIO_4 = childNode["GPIO_4"].InnerXml;
                defaultTabPageIOsText.GPIO_5 = childNode["GPIO_5"].InnerXml;
                defaultTabPageIOsText.GPIO_6 = childNode["GPIO_6"].InnerXml;
                defaultTabPageIOsText.GPIO_7 = childNode["GPIO_7"].InnerXml;
                // When GPIO_8 is absent, the label becomes the text "GPIO_8", the same as the
                // element name. The other GPIO labels have no such fallback.
                if (childNode["GPIO_8"] != null)
                {
                    defaultTabPageIOsText.GPIO_8 = childNode["GPIO_8"].InnerXml;
                }
                else
                {
                    defaultTabPageIOsText.GPIO_8 = "GPIO_8";
                }
            }
            catch (SystemException)
            {
                MessageBox.Show("XML Format deviation - Error 265!");
                throw new ArgumentException("Error 265");
            }


            // From here on nothing is parsed, only field copies between structs. Because the
            // structs are value types, each current* struct becomes separate storage, and later
            // edits to it leave the matching default* values unchanged.
            currentConfigSPI = new SPIconfig();
            currentConfigSPI.CPOL = defaultConfigSPI.CPOL;
            currentConfigSPI.CPHA = defaultConfigSPI.CPHA;
            currentConfigSPI.length = defaultConfigSPI.length;
            currentConfigSPI.startBit = defaultConfigSPI.startBit;
            currentConfigSPI.speed = defaultConfigSPI.speed;

            // The UART copy includes speedBytes, which are all 0 at this point because the UART
            // block set them that way.
            currentConfigUART = new UARTconfig();
            currentConfigUART.parity = defaultConfigUART.parity;
            currentConfigUART.handshake = defaultConfigUART.handshake;
            currentConfigUART.length = defaultConfigUART.length;
            currentConfigUART.stopBits = defaultConfigUART.stopBits;
            currentConfigUART.speed = defaultConfigUART.speed;
            currentConfigUART.speedBytes.byte0 = defaultConfigUART.speedBytes.byte0;
            currentConfigUART.speedBytes.byte1 = defaultConfigUART.speedBytes.byte1;
            currentConfigUART.speedBytes.byte2 = defaultConfigUART.speedBytes.byte2;
            currentConfigUART.speedBytes.byte3 = defaultConfigUART.speedBytes.byte3;
            currentConfigUART.startBit = defaultConfigUART.startBit;

            // Directions and states are copied for all nine pins. The two refresh periods are not
            // copied, so they stay 0 in currentConfigGPIOs.
            currentConfigGPIOs = new GPIOconfig();
            currentConfigGPIOs.GPIO_0_DIR = defaultConfigGPIOs.GPIO_0_DIR;
            currentConfigGPIOs.GPIO_1_DIR = defaultConfigGPIOs.GPIO_1_DIR;
            currentConfigGPIOs.GPIO_2_DIR = defaultConfigGPIOs.GPIO_2_DIR;
            currentConfigGPIOs.GPIO_3_DIR = defaultConfigGPIOs.GPIO_3_DIR;
            currentConfigGPIOs.GPIO_4_DIR = defaultConfigGPIOs.GPIO_4_DIR;
            currentConfigGPIOs.GPIO_5_DIR = defaultConfigGPIOs.GPIO_5_DIR;
            currentConfigGPIOs.GPIO_6_DIR = defaultConfigGPIOs.GPIO_6_DIR;
            currentConfigGPIOs.GPIO_7_DIR = defaultConfigGPIOs.GPIO_7_DIR;
            currentConfigGPIOs.GPIO_8_DIR = defaultConfigGPIOs.GPIO_8_DIR;

            currentConfigGPIOs.GPIO_0_STATE = defaultConfigGPIOs.GPIO_0_STATE;
            currentConfigGPIOs.GPIO_1_STATE = defaultConfigGPIOs.GPIO_1_STATE;
            currentConfigGPIOs.GPIO_2_STATE = defaultConfigGPIOs.GPIO_2_STATE;
            currentConfigGPIOs.GPIO_3_STATE = defaultConfigGPIOs.GPIO_3_STATE;
            currentConfigGPIOs.GPIO_4_STATE = defaultConfigGPIOs.GPIO_4_STATE;
            currentConfigGPIOs.GPIO_5_STATE = defaultConfigGPIOs.GPIO_5_STATE;
            currentConfigGPIOs.GPIO_6_STATE = defaultConfigGPIOs.GPIO_6_STATE;
            currentConfigGPIOs.GPIO_7_STATE = defaultConfigGPIOs.GPIO_7_STATE;
            currentConfigGPIOs.GPIO_8_STATE = defaultConfigGPIOs.GPIO_8_STATE;

            // The four analog output states are copied one by one from the defaults.
            currentConfigAnalogOUT = new ANALOG_OUTconfig();
            currentConfigAnalogOUT.AN_OUT_0_STATE = defaultConfigAnalogOUT.AN_OUT_0_STATE;
            currentConfigAnalogOUT.AN_OUT_1_STATE = defaultConfigAnalogOUT.AN_OUT_1_STATE;
            currentConfigAnalogOUT.AN_OUT_2_STATE = defaultConfigAnalogOUT.AN_OUT_2_STATE;
            currentConfigAnalogOUT.AN_OUT_3_STATE = defaultConfigAnalogOUT.AN_OUT_3_STATE;

            // All four board reference and resolution values are copied, including any 0 left by a
            // failed decimal parse.
            currentBoardConfig = new BoardConfig();
            currentBoardConfig.DAC_REF = defaultBoardConfig.DAC_REF;
            currentBoardConfig.DAC_RES = defaultBoardConfig.DAC_RES;
            currentBoardConfig.ADC_REF = defaultBoardConfig.ADC_REF;
            currentBoardConfig.ADC_RES = defaultBoardConfig.ADC_RES;

            // Only the three trigger and sequence values are copied. The *_OLD fields of
            // currentConfigSeq keep their default of 0.
            currentConfigSeq.triggGPIO = defaultConfigSeq.triggGPIO;
            currentConfigSeq.triggEvent = defaultConfigSeq.triggEvent;
            currentConfigSeq.sequence = defaultConfigSeq.sequence;
        }
    }
}
