/*
 * Appends timestamped warning lines to one log file per instance. The first instance ever
 * constructed is kept in a static field and exposed as FirstBRGLogWriter, so other code can log
 * without a reference to it. Message text comes from a UCSResource by number and is filled in with
 * string.Format.
 */
using System;
using System.IO;
using lorrevia.com.UCS.Resource;

namespace lorrevia.com.Bridge.Common
{
    public class BRGLogWriter
    {
        static BRGLogWriter s_FirstBRGLogWriter;
        public static BRGLogWriter FirstBRGLogWriter
        {
            get
            {
                return BRGLogWriter.s_FirstBRGLogWriter;
            }
        }

        string m_LogFilePath;
        public BRGLogWriter(string inLogFilePath)
        {
            m_LogFilePath = inLogFilePath;
            // Later instances never replace the first one; they only write to their own path.
            if (BRGLogWriter.s_FirstBRGLogWriter == null)
            {
                BRGLogWriter.s_FirstBRGLogWriter = this;
            }
        }

        public void WriteLogWarningMessage(UCSResource inResource, int inMessageNumber, params string[] inArguments)
        {
            // The line has tab-separated fields: local time, WARNING, resource name and number
            // joined by a dash, and the formatted message. Resource "R" with number 12 gives
            // "...\tWARNING\tR-12\t<message>".
            string xLine = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "\tWARNING\t" + inResource.ResourceName + "-" + inMessageNumber
                + "\t" + string.Format(inResource.GetMessage(inMessageNumber), inArguments);
            // The lock only serialises appends made through this same instance.
            lock (this)
            {
                File.AppendAllText(m_LogFilePath, xLine + Environment.NewLine);
            }
        }
    }
}
