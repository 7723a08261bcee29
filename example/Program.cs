// Prints the summary for the user code given on the command line.
using System;
using GeneXus.Application;
using GeneXus.Data.NTier;
using GeneXus.Programs;

GxContext context = new GxContext();
DataStoreUtil.LoadDataStores(context);
context.GetSession().Set("SES_CODIGO_USUARIO", args[0]);
new pract_resp_faltantes_asignar(context).execute(out string html);
Console.WriteLine(html);
