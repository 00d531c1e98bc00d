/*
 * Stores each table as one text file per record type, named after the type's short name plus
 * ".apx" (for example Event goes to "Event.apx"), holding one encrypted line per record. Get makes
 * sure the file exists, reads and decrypts it line by line, and rebuilds each object by reflection
 * from its "|"-separated fields. Write runs on a background task that deletes the file, turns each
 * record into a line, encrypts it and writes it out. Reads and writes of the same type take one
 * shared lock object, so they never overlap. Field errors while reading are reported through the
 * insights service, and the raw file may be posted as an issue.
 */
using System;
using System.IO;
using ObvaTec.Common.Model;
using System.Threading.Tasks;
using Cirrious.CrossCore;
using System.Linq;
using System.Collections.Generic;
using Cirrious.MvvmCross.Plugins.File;
using Newtonsoft.Json;
using System.Net.Http;
using Cirrious.CrossCore.Core;
using ObvaTec.Common.Services.Analytics;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Core.Utils;
using ObvaTec.Common.Services.MP3;
using ObvaTec.Common.Services.Security;

namespace ObvaTec.Common.Services.Repository {
    public static class CSVUtils {
        /// <summary>
        /// Field delimiter inside a decrypted line; each readable and writable property not marked
        /// DbIgnore takes one field, in reflection order.
        /// </summary>
        private const char SEPARATOR='|';
        // a separator inside a stored text is written as this control character, and read back as the separator
        private const char SEPARATOR_IN_TEXT='\u001F';
	    /// <summary>
	    /// Guards only _lockedDictionary, so that two threads asking for the same type's lock
	    /// object get the same instance.
	    /// </summary>
	    private static object _generalLock = new object (); 
        /// <summary>
        /// One lock object per record type, so different tables can be read and written in parallel
        /// while one table is never read during its own rewrite.
        /// </summary>
        private static Dictionary<Type, object> _lockedDictionary = new Dictionary<Type, object>();


        /// <summary>
        /// Set by ReadReg when any field fails and the insights service is present; ReadFile checks
        /// and clears it after the whole file is read.
        /// </summary>
        private static bool _reportError=false;
        /// <summary>
        /// Synchronous: creates an empty file on first use, so a new type yields an empty list
        /// rather than an error. It waits on the type's lock, so a Get right after a Write may see
        /// the old or the new file, depending on which task takes the lock first.
        /// </summary>
        public static DbList<T> Get<T> () where T : ICSVTable, new() {
            var fileStore = Mvx.Resolve<IMvxFileStore> ();
            string fileName = typeof(T).Name + ".apx";
            
            lock(AddLockedObject(typeof(T))){
                EnsureFileExits (fileName);
                return ReadFile<T>(fileStore.OpenRead (fileName));
            }
        }

        /// <summary>
        /// Reading stops at the first empty line or at end of stream, so records after a blank line
        /// are not loaded. Each line is decrypted before parsing, and Insert is called with false
        /// for every record.
        /// </summary>
        private static DbList<T> ReadFile<T> (Stream stream) where T : ICSVTable, new() {
            var list = new DbList<T> ();
            var sr = new StreamReader(stream);
            try {
            string line = sr.ReadLine();
            var security = Mvx.GetSingleton<ISecurityService>();
            while(!string.IsNullOrEmpty(line)){
                var decryptedLine = security.Decrypt(line);
                var element = ReadReg<T> (decryptedLine);
                list.Insert(element,false);
                line = sr.ReadLine();
            }
            //If any error was detected
            if(_reportError){
                _reportError=false;
                // Rewinds to read the whole raw, still encrypted file as the issue description.
                stream.Position = 0;
                var fileContent = sr.ReadToEnd();
                // The project and assignee numbers are fixed here; the post runs with a callback,
                // so ReadFile returns without waiting for it.
                var issue = new Model.Issue{ Title="File log report",Description=fileContent,ProjectId=9,UserAssign=22};
                if(Mvx.CanResolve<IGitLabService>()){
                    // Any response code other than 201 is reported as an error, tagged with that
                    // code.
                    Mvx.GetSingleton<IGitLabService>().PostIssue(issue,code=>{
                        if(code!=201 && Mvx.CanResolve<IInsightsService>()){
                            var dict = new Dictionary<string,string>();
                            dict.Add(AnalyticsKeyNames.GITLABCODEERROR,code.ToString());
                            Mvx.GetSingleton<IInsightsService>().ReportError(new Exception("Gitlab report file error"),dict);
                        }
                            
                    })
                    ;
                }
            }
            } finally {
                sr.Dispose();
            }

            return list; 
        }
        /// <summary>
        /// Fields are matched to properties by position only, so this filter must stay identical to
        /// the one in PrepareLine; a property added, removed or marked DbIgnore changes the column
        /// index of every later property.
        /// </summary>
        private static T ReadReg<T> (string line)where T:ICSVTable {
            //Obtain all properties that has a setter
            var infos = typeof(T)
                .GetProperties()
                .Where(x=>x.GetMethod!=null && x.SetMethod!=null && !x.CustomAttributes
                .Any(y=>y.AttributeType == typeof(DbIgnore)));
            var splited = line.Split(SEPARATOR);
            int index = 0;
            // Starts from a default instance, so a property whose field fails keeps its default
            // value.
            var value = (T)Activator.CreateInstance(typeof(T));

            foreach(var info in infos){
                try {
                    // Unwraps nullable types, so int? is converted as int.
                    var realType = Nullable.GetUnderlyingType(info.PropertyType)?? info.PropertyType;
                    if(!string.IsNullOrEmpty(splited[index])){
                        // this is a DateTime
                        if(realType==typeof(DateTime) ||realType==typeof(DateTime?)){
                            // Same 12-hour invariant pattern as PrepareLine, e.g. "03/07/2021
                            // 02:05:09 PM"; any other text throws and is reported.
                            info.SetMethod.Invoke(value,new object[]{DateTime.ParseExact(splited[index],"MM/dd/yyyy hh:mm:ss tt",System.Globalization.CultureInfo.InvariantCulture)});
                        }
                        else if(realType == typeof(Dictionary<string,bool>)){
                            // Parses the "key@bool;" pairs PrepareLine writes, e.g.
                            // "a@True;b@False;" becomes {a:true, b:false}; the trailing ";" leaves
                            // an empty block that is dropped.
                            var blocks = splited[index].Split(new []{';'},StringSplitOptions.RemoveEmptyEntries);
                            var dict = new Dictionary<string,bool>();
                            foreach(var block in blocks){
                                var array = block.Split('@');
                                dict.Add(array[0],bool.Parse(array[1]));
                            }
                            info.SetMethod.Invoke(value,new object[]{dict});
                        }
                        else if(realType == typeof(string[])){
                            // "x;y;" becomes ["x","y"]; empty entries are removed, so an empty
                            // string in the saved array is lost.
                            var items = splited[index].Split(new string[]{";"},StringSplitOptions.RemoveEmptyEntries);
                            info.SetMethod.Invoke(value,new object[]{items});
                        }
                            
                        else if(realType==typeof(IMvxCommand))
                            info.SetMethod.Invoke(value,new object[]{null});
                        else
                            info.SetMethod.Invoke (value, new object[]{ConvertUtils.ChangeType(splited[index].Replace(SEPARATOR_IN_TEXT,SEPARATOR),realType)});
                    }
                    else
                        info.SetMethod.Invoke (value, new object[]{null});
                }catch(Exception ex){
                    // Also covers a line with fewer fields than properties, where splited[index]
                    // throws; each such field is reported with property name, column index and
                    // type, and the loop moves on.
                    if(Mvx.CanResolve<IInsightsService>()){
                        var issueDict = new Dictionary<string,string>();
                        issueDict.Add(AnalyticsKeyNames.PROPERTYNAME,info.Name);
                        issueDict.Add(AnalyticsKeyNames.INDEX,index.ToString());
                        issueDict.Add(AnalyticsKeyNames.TYPE,typeof(T).ToString());
                        Mvx.GetSingleton<IInsightsService>().ReportError(ex,issueDict);
                        _reportError = true;
                    }
                }
                // Advances even after a failure, so one bad field does not shift later columns.
                index++;
            }
            return value;
        }

        /// <summary>
        /// Returns at once; the file is rewritten on a thread-pool task, and failures there are
        /// only reported, never thrown to the caller.
        /// </summary>
        public static void Write<T> (DbList<T> elements) where T :ICSVTable,new(){
            var fileStore = Mvx.Resolve<IMvxFileStore>();
            var fileName = typeof(T).Name + ".apx";
            Task.Run(()=>{
                try{
                    lock(AddLockedObject(typeof(T))){ 
                        // The old file is deleted first, so the new content fully replaces it
                        // rather than overwriting a prefix of a longer file.
                        Mvx.Resolve<IMvxFileStore>().DeleteFile(fileName);
                        WriteFile(fileStore.OpenWrite(fileName),elements);
                    }
                }
                catch(Exception ex){
                    if(Mvx.CanResolve<IInsightsService>()){
                        Mvx.GetSingleton<IInsightsService>().ReportError(ex);
                    }
                }
            });

        }

        /// <summary>
        /// Creates the lock object on first request for a type, and after that returns the same
        /// instance each time.
        /// </summary>
        private static object AddLockedObject(Type type) {
        	lock(_generalLock){
				if(!_lockedDictionary.ContainsKey(type)){
					var lockedObject = new Object();
					_lockedDictionary.Add(type, lockedObject);
					return lockedObject;
				}
				return _lockedDictionary[type];
			}
        }
        private static void WriteFile<T>(Stream stream ,DbList<T> elements ) where T:ICSVTable,new(){
			var stWriter= new StreamWriter (stream);
			var security = Mvx.GetSingleton<ISecurityService> ();
			for (var i = 0; i < elements.Count; i++) {
				// Each line is encrypted with a fresh random 32-hex-digit Guid string as the
				// second argument; ReadFile decrypts with only the line.
				stWriter.WriteLine(security.Encrypt(PrepareLine(elements[i]),Guid.NewGuid().ToString("N")));
			}
			// Blocks 100 ms before Dispose, which flushes the writer and closes the stream.
			Task.Delay (100).Wait ();
			stWriter.Dispose ();
		}

        //lets make a row in the .csv  archive
        private static string PrepareLine<T>(T element) where T:ICSVTable
        {
            string line = string.Empty;
            // Must select the same properties in the same order as ReadReg, since fields carry no
            // names.
            var properties = element.GetType()
                                    .GetProperties()
                                    .Where(x=>x.SetMethod!=null && x.GetMethod!=null)
                                    .Where(x=>!x.CustomAttributes
                                    .Any(y=>y.AttributeType ==typeof(DbIgnore)));
            foreach (var item in properties){
                object value = item.GetValue(element);
                if(value!=null){
                    // DateTime? values arrive boxed as DateTime, so the first test covers both.
                    if(value.GetType() == typeof(DateTime) ||value.GetType()==typeof(DateTime?)){
                        var time = (DateTime)value;
                        line += time.ToString("MM/dd/yyyy hh:mm:ss tt",System.Globalization.CultureInfo.InvariantCulture)+SEPARATOR;
                    }
                    else if(value.GetType() == typeof(Dictionary<string,bool>)){
                        var dict = (Dictionary<string,bool>)value;
                        foreach(var pair in dict){
                            // bool prints as "True" or "False", which bool.Parse reads back.
                            line+=string.Format("{0}@{1}",pair.Key,pair.Value)+";";
                        }
                        line+=SEPARATOR;
                    }
                    else if(value.GetType()== typeof(string[])){
                        foreach(var pair in (string[])value){
                            line+=string.Format("{0};",pair);
                        }
                        line+=SEPARATOR;
                    }
                    else
                        line+= value.ToString ().Replace(SEPARATOR,SEPARATOR_IN_TEXT)+SEPARATOR;
                }
                else
                {
                    // A null value leaves an empty field, which ReadReg turns back into null.
                    line+=string.Empty+SEPARATOR;
                }
            }
            // Drops the trailing separator, so three properties give "a|b|c" and not "a|b|c|".
            line = line.Remove(line.Length-1,1);
            return line;
        }
        //this method ensures that the file exits
        //otherwise it will create it
        private static void EnsureFileExits(string fileName){ 
            // An empty file reads as an empty list.
            if(!Mvx.Resolve<IMvxFileStore>().Exists (fileName))
                Mvx.Resolve<IMvxFileStore>().OpenWrite(fileName).Dispose();

        }
    }
}
