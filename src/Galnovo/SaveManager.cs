/*
 * Abstract singleton contract for platform saves, with request and response classes for batches of
 * files. Subclasses must implement initialize, Delete and CleanUp. The request-based Save and Load
 * forward to the single-file virtual Save and Load, which by default do nothing and never call
 * back, so a subclass overrides either the single-file pair or the request pair. Completion is
 * reported through each request's DoneCallback, with a response that carries a ReturnCode.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Galnovo
{
    public abstract class SaveManager : Singleton<SaveManager>
    {
        // Inits the platform save features and callback with true event when it's complete
        public abstract void initialize(Action<bool> initCallback, BasePlayerHandle.PlayerId playerId);

		public abstract void Delete(DeleteRequest request);

        public abstract void CleanUp();

        /// <summary>
        /// The default body does nothing and never invokes saveCallback, so a request-based Save
        /// built on it never reaches DoneCallback.
        /// </summary>
        public virtual void Save(byte[] dataByteToSave, string filename, Action<bool> saveCallback)
        {
        }

        public virtual void Save(SaveRequest request)
        {
            Log.Warning("Using fallback SaveManager.Save fonction, implement it correctly for your platform, this will only save the first file in the request");

            // An empty request counts as a successful save and is answered at once, before the
            // method returns.
            if (request.FilesData.Count > 0)
            {
                // Dictionary enumeration order is not defined, so which entry counts as the first
                // saved file is not fixed. All other entries are dropped.
                foreach (string key in request.FilesData.Keys)
                {
                    Save(request.FilesData[key], key, result =>
                    {
                        SaveResponse response = new SaveResponse();
                        // The single-file callback only carries a bool, so failure maps to the
                        // generic save error and never to finer codes such as Disk_Full.
                        response.ReturnCode = result ? BaseResponse.ReturnCodeEnum.Ok : BaseResponse.ReturnCodeEnum.Save_Generic_Error;
                        
                        // DoneCallback is optional; without it the result is simply discarded.
                        if (request.DoneCallback != null)
                            request.DoneCallback(response);
                    });

                    break; //Only pull off the first data and exit the loop;
                }
            }
            else
            {
                SaveResponse response = new SaveResponse();
                response.ReturnCode = BaseResponse.ReturnCodeEnum.Ok;
                
                if(request.DoneCallback != null)
                    request.DoneCallback(response);
            }
        }

        // Loads a specified save file with filename headed by key and passes back a byte array into the
        // provided callback when the load is complete
        public virtual void Load(string filename, Action<bool, byte[]> loadCallback) 
        {
        }

        public virtual void Load(LoadRequest request)
        {
            Log.Warning("Using fallback SaveManager.Load fonction, implement it correctly for your platform, this will only load the first file in the request");

            if (request.Filenames.Count > 0)
            {
                // Only Filenames[0] is loaded; any further names in the request are ignored.
                string filename = request.Filenames[0];
                Load(filename, (result, data) =>
                {
                    LoadResponse response = new LoadResponse();
                    response.ReturnCode = result ? BaseResponse.ReturnCodeEnum.Ok : BaseResponse.ReturnCodeEnum.Load_Generic_Error;

                    // A null first name still gets a response, just without data, because a
                    // dictionary key cannot be null.
                    if (result && filename != null)
                        response.FilesData[filename] = data;
                    
                    if (request.DoneCallback != null)
                        request.DoneCallback(response);
                });
            }
            else
            {
                // No file names means nothing to load, so the request is answered as Ok with an
                // empty FilesData.
                LoadResponse response = new LoadResponse();
                response.ReturnCode = BaseResponse.ReturnCodeEnum.Ok;
                
                if(request.DoneCallback != null)
                    request.DoneCallback(response);
            }
        }

        public class BaseRequest
        {
            public BaseRequest()
            {
            }
        };

        public class BaseResponse
        {
            /// <summary>
            /// Ok is the first member, value 0, so default(ReturnCodeEnum) also means success.
            /// </summary>
            public enum ReturnCodeEnum
            {
                Ok,
                Generic_Error,
                Load_Generic_Error,
                Save_Generic_Error,
                File_Not_Found,
                File_Corrupted,
                Disk_Full,
                Save_Too_Big
            }

            public BaseResponse()
            {
                // Responses start as Ok, and handlers change the code only on failure.
                ReturnCode = ReturnCodeEnum.Ok;
            }

            public ReturnCodeEnum ReturnCode { get; set; }
        }

        public class LoadRequest : BaseRequest
        {
            public LoadRequest()
            {
                // Filenames starts as an empty list so callers can Add without a null check. The
                // setter can still replace it, including with null.
                Filenames = new List<string>();
            }

            public List<string> Filenames { get; set; }

            public Action<LoadResponse> DoneCallback { get; set; }
        };

        public class LoadResponse : BaseResponse
        {
            public LoadResponse()
            {
                FilesData = new Dictionary<string, byte[]>();
            }

            /// <summary>
            /// Filled by file name on load. The request-based Load stores only the first file, and
            /// only on success.
            /// </summary>
            public Dictionary<string, byte[]> FilesData;
        };

        public class SaveRequest : BaseRequest
        {
            public SaveRequest()
            {
                FilesData = new Dictionary<string, byte[]>();
            }

            /// <summary>
            /// Maps each file name to the bytes to write. The keys become the filename argument of
            /// the single-file Save.
            /// </summary>
            public Dictionary<string, byte[]> FilesData;

            public Action<SaveResponse> DoneCallback { get; set; }
        };

        public class SaveResponse : BaseResponse
        {
            public SaveResponse()
            {
            }
        };

        public class DeleteRequest : BaseRequest
        {
            public DeleteRequest()
            {
                Filenames = new List<string>();
            }

            public List<string> Filenames { get; set; }

            /// <summary>
            /// Delete reports through a plain BaseResponse, since there is no file data to return.
            /// </summary>
            public Action<BaseResponse> DoneCallback { get; set; }
        };
    }
};
