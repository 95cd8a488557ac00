/*
 * Reads fragments of the Data\FunctionCodes.xml definition and saves a configuration XElement to
 * disk. Each loader reloads the whole file through XmlHandler.LoadXmlData on every call and
 * returns the first matching element under a Device element, or null when none matches. The
 * loaders share one error pattern: a MelvadexException is logged with its localized text and
 * rethrown, and any other exception is logged and swallowed, so the caller receives null.
 * SaveConfiguration writes the XElement it is given and records the path in
 * MelvadexConstants.CurrentConfigurationPath, the value CybeLioModule.Initialize reads at startup
 * to reopen the last configuration.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Infrastructure.Constants;
using Infrastructure.Services;
using VersaCountXPProgramming.Services;
using System.Xml.Linq;

namespace VersaCountXPProgramming.Services
{
    /// <summary>
    /// FunctionService class will be used to access the function code xml file
    /// </summary>
    public class FunctionService: IFunctionService
    {
        /// <summary>
        /// loads function and values as per the device
        /// </summary>
        /// <param name="counterId">current conter id</param>
        /// <returns>function xelement</returns>
        public XElement LoadFunctionsAndValues(int counterId)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);

            XElement functionCode = null;            
            try
            {
                XElement xmlReader = XmlHandler.LoadXmlData("Data\\FunctionCodes.xml");
                // The range check uses the number of Counter enum members, not their defined
                // values; with three members, ids 0, 1 and 2 pass, while -1 or 3 throws.
                int totalCounters = Enum.GetValues(typeof(MelvadexConstants.Counter)).Length;
                if (counterId < 0 || counterId >= totalCounters)
                {
                    // A MelvadexException is logged by its resource id and rethrown. Any other
                    // exception is logged and the method returns null.
                    throw new MelvadexException("IDS_Melvadex_MSG26");
                }

                // The query is lazy and runs at the Count() call below. It matches the Id
                // attribute as text against the invariant-culture form of the id, so 2 must appear
                // as "2". A CounterMode with no Id attribute makes .Value throw, which lands in
                // the general catch and yields null.
                IEnumerable<XElement> counterModes = from function in xmlReader.Elements("Device").Elements("CounterTypes").Elements("CounterMode")
                                                    where function.Attribute("Id").Value == counterId.ToString(CultureInfo.InvariantCulture)
                                                    select function;
                // A query expression never yields null, so only the Count() test matters. With no
                // matching CounterMode, functionCode stays null.
                if (counterModes != null && counterModes.Count() != 0)
                {                    
                    // If several CounterMode elements share the id, the first in document order is
                    // used.
                    functionCode = counterModes.ElementAt(0);
                }

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                // Logs the text looked up from the exception's error id, not its message; the bare
                // throw keeps the original stack for the caller.
                Logging.LogMessages(this, LocalizedStrings.GetResourceValues(melvadexException.Melvadex772ErrorId), Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception exception)
            {
                // Any other failure from loading or querying is logged only, and the method falls
                // through to return null.
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }

            return functionCode;
        }

        /// <summary>
        /// loads presetPrescale xml node
        /// </summary>
        /// <returns>preset prescaler xml structure</returns>
        public XElement LoadPresetPrescaler()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);

            XElement presetPrescaler = null;
            try
            {
                XElement xmlReader = XmlHandler.LoadXmlData("Data\\FunctionCodes.xml");

                // There is no filter, so the first PresetPrescaler under any Device element is
                // taken.
                IEnumerable<XElement> presetPrescalerNode = from presetPrescaleValue in xmlReader.Elements("Device").Elements("PresetPrescaler")
                                                           select presetPrescaleValue;

                if (presetPrescalerNode != null && presetPrescalerNode.Count() !=0)
                {
                    presetPrescaler = presetPrescalerNode.ElementAt(0);
                }

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, LocalizedStrings.GetResourceValues(melvadexException.Melvadex772ErrorId), Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }

            // Returns null when the file has no PresetPrescaler element or a non-Melvadex
            // exception was caught.
            return presetPrescaler;
        }

        /// <summary>
        /// loads user times xml node
        /// </summary>
        /// <returns>user times xml structure</returns>
        public XElement LoadUserTimes()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);

            XElement usertimes = null;
            try
            {
                XElement xmlReader = XmlHandler.LoadXmlData("Data\\FunctionCodes.xml");

                // The first UserTimes element under any Device element is taken; none leaves
                // usertimes null.
                IEnumerable<XElement> usertimesNode = from userTimes in xmlReader.Elements("Device").Elements("UserTimes")
                                                     select userTimes;

                if (usertimesNode != null && usertimesNode.Count() != 0)
                {
                    usertimes = usertimesNode.ElementAt(0);
                }

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, LocalizedStrings.GetResourceValues(melvadexException.Melvadex772ErrorId), Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }

            return usertimes;
        }        

        /// <summary>
        /// This method will be used to save the current configuration
        /// </summary>
        /// <param name="fileName">temp file path</param>
        /// <param name="selectionFunctionCodes">current functions xml node</param>
        public void SaveConfiguration(string fileName, XElement selectionFunctionCodes)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);

            try
            {
                // A null or empty fileName writes nothing and leaves CurrentConfigurationPath
                // unchanged, without any error.
                if (!string.IsNullOrEmpty(fileName))
                {
                    System.IO.FileInfo file = new System.IO.FileInfo(fileName);

                    if (file.Exists)
                    {
                        // Clearing the read-only flag first lets the delete succeed on a file that
                        // was marked read-only.
                        file.IsReadOnly = false;
                        System.IO.File.Delete(fileName);
                    }                    

                    // A null selectionFunctionCodes throws here, and the catch rethrows it after
                    // logging.
                    selectionFunctionCodes.Save(fileName);

                    // The path is recorded only after Save returns, so a failed save keeps the
                    // previous current configuration path.
                    MelvadexConstants.CurrentConfigurationPath = fileName;
                }

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                // All failures, MelvadexException included, are logged here and rethrown, so the
                // caller learns that the save failed.
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
                throw;
            }
        }
    }
}
