/*
 * Holds the logged-in session's details as static fields shared across the program, along with the
 * server name, host and port.
 */
using System;
using System.Net.Sockets;

namespace Holdem
{
    /// <summary>
    /// Every member is static, so struct instances carry no data. Fields other than the server
    /// settings keep their defaults until assigned.
    /// </summary>
    public struct UserInfo
    {
        public static String Id;
        public static Decimal Credit;
        public static Decimal Bonus;
        public static TcpClient Client;
        public static String RoomNum;
        public static String LoginCode;
        public static String Voice;
        public static String PhotoName;
        public static Boolean IsManager;
        public static int CntAbleRental;
        public static bool SatisfiedManager;
        public static decimal SatisfiedPercent;
        public static DateTime ManagerEndDate;
        public static decimal AltabFeeRatio;
        public static bool AbleDailyBonus;
        public static bool AbleGuest;
        public static string Capital;
        public static string CapitalSymbol;

        public static String ServerName = "gamehost";
        public static String ServerHost = "gamehost.example";
        public static int Port = 31324;
    }
}
