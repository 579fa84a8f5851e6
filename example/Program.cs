using System;
using WELVAVEX.AccesoTablas;
using WELVAVEX.RH;

// Ejemplo corto de WELVAVEX.RH: guarda dos tipos de documento y los lista, y guarda el hijo de
// un empleado y lo vuelve a leer. La conexión sale del ajuste WELVAVEX_CONEXION, o es la base
// local que arranca db/setup.sh.
Acceso_Generico Conexion = new Acceso_Generico();

TTipoDocumentos Tipos = new TTipoDocumentos(Conexion);
foreach (string Descripcion in new[] { "Pasaporte", "Cédula de identidad" })
{
    Tipos.Cols = new TRegTipoDocumentos { Empresa = 1, Descripcion = Descripcion, Usuario_Modifica = "ejemplo" };
    if (!Tipos.Guardar())
    {
        Console.WriteLine("No se guardó el tipo de documento: " + Tipos.MsgError);
        return 1;
    }
}
if (Tipos.Listar(new ParamFilter { Empresa = 1 }))
{
    foreach (TRegTipoDocumentos Tipo in Tipos.ColsList)
    {
        Console.WriteLine($"Tipo de documento {Tipo.Id}: {Tipo.Descripcion}");
    }
}

THijos Hijos = new THijos(Conexion);
Hijos.Cols = new TRegHijos { Empresa = 1, Empleado = 7, Nombre = "Sofía Mora", Fec_Nacimiento = new DateTime(2015, 4, 2), Usuario = "ejemplo", Usuario_Modifica = "ejemplo" };
if (!Hijos.Guardar())
{
    Console.WriteLine("No se guardó el hijo: " + Hijos.MsgError);
    return 1;
}
Hijos.Cols = new TRegHijos { Empresa = 1, Empleado = 7, Linea = 1 };
if (!Hijos.ListKey())
{
    Console.WriteLine("No se leyó el hijo: " + Hijos.MsgError);
    return 1;
}
Console.WriteLine($"Hijo del empleado 7, línea {Hijos.Cols.Linea}: {Hijos.Cols.Nombre}, nacido el {Hijos.Cols.Fec_Nacimiento:yyyy-MM-dd}");
return 0;
