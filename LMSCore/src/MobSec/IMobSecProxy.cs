/*
 * Declares the contract for a MobSec proxy: an online check, event creation on PI, history detail
 * writing, an upper-list lookup and an announcement WAV file name.
 */
using System;
using System.Security;

namespace LMSCore.MobSec
{
public interface IMobSecProxy
{
    bool IsOnline();
    void CreateEventOnPI(Guid eventGuid, Guid subscriberGuid, int SEC, string dbFormattedCLI,string simPhoneNumber, bool forceSL);
    /// <summary>
    /// Overload of the method above that takes a column info string in place of a subscriber Guid
    /// and SIM phone number.
    /// </summary>
    void CreateEventOnPI(Guid eventGuid, int SEC, string columnInfo, string dbFormattedCLI,bool forceSL);
    void CreateMultipleSubscriberEventOnPI(Guid eventGuid, int SEC, string dbFormattedCLI,string receivedCLI, bool forceSL);
    void WriteHistoryDetail(Guid eventGuid, int SEC, string payload);
    bool IsEventInUpperList(Guid eventGuid);
    string GetAnnouncementWavFile();
}

}
