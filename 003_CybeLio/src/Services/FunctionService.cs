using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Infrastructure.Constants;
using Infrastructure.Services;
using System.Reflection;

/// <summary>
/// FunctionService to load function codes, 
/// preset values,prescaler settings and Time Limitation
/// </summary>
namespace CybeLio.Services
{
    /// <summary>
    /// Every load method calls XmlHandler.LoadXmlData on Data\FunctionCodes.xml again rather than
    /// keeping a loaded copy in this class.
    /// </summary>
    public class FunctionService : IFunctionService
    {
        #region Reading And Saving Xml Fragment

        /// <summary>
        /// Returns the first CounterMode whose Id matches counterId, or null when none matches or a
        /// non-Melvadex exception is caught.
        /// </summary>
        public XElement LoadFunctionsAndValues(int counterId)
        {
            int enumLength;
            XElement selectedFunctionCode = null;
            IEnumerable<XElement> functionValues;

            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);

            try
            {
                XElement xmlFunctionCodes = XmlHandler.LoadXmlData(@"Data\FunctionCodes.xml");
                // Valid ids run from zero to the number of Counter enum values minus one; with
                // five values, 0 to 4 pass and 5 throws.
                enumLength = Enum.GetValues(typeof(MelvadexConstants.Counter)).Length;

                if (counterId < 0 || counterId >= enumLength)
                {
                    throw new MelvadexException("IDS_Melvadex_MSG26");
                }

                // Id is compared as invariant-culture text, so an attribute written "01" does not
                // match 1. A CounterMode without an Id attribute makes Value throw, which the
                // general catch logs and turns into a null result.
                functionValues = from function in xmlFunctionCodes.Elements("Device")
                                                .Elements("CounterTypes")
                                                .Elements("CounterMode")
                                 where (function.Attribute("Id").Value == counterId.ToString(System.Globalization.CultureInfo.InvariantCulture))
                                 select function;

                if (functionValues != null)
                {
                    // Only the first match is used; later CounterMode elements with the same Id
                    // are ignored.
                    if (functionValues.Count() != 0)
                        selectedFunctionCode = functionValues.ElementAt(0);
                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                Logging.LogMessages(this,
                    LocalizedStrings.GetResourceValues(exception.Melvadex772ErrorId), Logging.MelvadexMessageType.ERROR);
                // MelvadexException is rethrown after logging so the caller can report the localized
                // message; any other exception is only logged.
                throw;
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.ERROR);
            }
            return selectedFunctionCode;
        }

        /// <summary>
        /// Returns the first PresetPrescaler element under Device, or null when there is none or a
        /// non-Melvadex exception is caught.
        /// </summary>
        public XElement LoadPresetPrescaler()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            XElement selectedFunctionCode = null;
            try
            {
                XElement xmlFunctionCodes = XmlHandler.LoadXmlData(@"Data\FunctionCodes.xml");
                IEnumerable<XElement> functionValues = from presetPrescaler in xmlFunctionCodes.Elements("Device")
                                                        .Elements("PresetPrescaler")
                                                       select presetPrescaler;
                if (functionValues != null)
                {
                    if (functionValues.Count() != 0)
                        selectedFunctionCode = functionValues.ElementAt(0);
                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, LocalizedStrings.GetResourceValues(melvadexException.Melvadex772ErrorId),
                    Logging.MelvadexMessageType.ERROR);
                throw;
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.ERROR);
            }
            return selectedFunctionCode;
        }

        /// <summary>
        /// Returns the first UserTimes element under Device, or null when there is none or a
        /// non-Melvadex exception is caught.
        /// </summary>
        public XElement LoadUserTimes()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            XElement selectedFunctionCode = null;
            try
            {
                XElement xmlFunctionCodes = XmlHandler.LoadXmlData(@"Data\FunctionCodes.xml");
                IEnumerable<XElement> functionValues = from userTimes in xmlFunctionCodes.Elements("Device")
                                                             .Elements("UserTimes")
                                                       select userTimes;
                if (functionValues != null)
                {
                    if (functionValues.Count() != 0)
                        selectedFunctionCode = functionValues.ElementAt(0);
                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, LocalizedStrings.GetResourceValues(melvadexException.Melvadex772ErrorId),
                    Logging.MelvadexMessageType.ERROR);
                throw;
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.ERROR);
            }
            return selectedFunctionCode;
        }

        #endregion

        #region Save Configuration File

        /// <summary>
        /// Null or empty fileName does nothing. Any exception is logged and rethrown, so the
        /// caller learns that the save failed.
        /// </summary>
        public void SaveConfiguration(string fileName, XElement selectionFunctionCodes)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                if (!string.IsNullOrEmpty(fileName))
                {
                    var configFile = new System.IO.FileInfo(fileName);
                    if (configFile.Exists)
                    {
                        // File.Delete refuses a read-only file, so the flag is cleared before
                        // deleting.
                        configFile.IsReadOnly = false;
                        System.IO.File.Delete(fileName);
                    }
                    selectionFunctionCodes.Save(fileName);
                    // Set only after Save returns, so this path always names a file that was
                    // written.
                    MelvadexConstants.CurrentConfigurationPath = fileName;
                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.ERROR);
                throw;
            }
        }
        #endregion
    }
}
