/*
 * Maps fixed English interface text to Spanish when the game's language setting is "es" and
 * otherwise hands the English back unchanged. Every lookup reads one static dictionary: Trans
 * matches a whole string, its params overload also fills numbered placeholders, and TransSentence
 * rewrites every known phrase inside a longer text. Callers must pass the exact English key,
 * including spaces, punctuation and embedded "\r\n" line breaks, or the text stays in English.
 */
#region using

using System.Collections.Generic;

#endregion

namespace Holdem
{
    /// <summary>
    /// All members are static and share dicSpanish, which is filled once and afterwards only read.
    /// </summary>
    class Translation
    {
        /// <summary>
        /// Keys are the English strings exactly as the UI passes them, and values are their Spanish
        /// text; a value may break lines differently from its key, e.g. "Credit Card" becomes two
        /// lines. Some keys are fragments with leading or trailing spaces (" has left the game",
        /// "left ", " times") for messages built by concatenation, and some hold {0} or {1}
        /// placeholders for the params overload of Trans. The collection initializer calls Add, so
        /// a repeated key throws while the type initializes and leaves every member of Translation
        /// unusable.
        /// </summary>
        static readonly Dictionary<string, string> dicSpanish = new Dictionary<string, string>
        {
            {"Total Pot", "Total Pot"},
            {"Stake", "Stake"},
            {"My Credit", "Mi Credit"},
            {"My Bonus", "Mi Bonus"},
            {"Lobby", "Lobby"},
            {"Room", "Cuarto"},
            {"Chat", "Plática"},
            {"Send", "Enviar"},
            {"Create\r\nRoom", "Crear\r\nCuarto"},
            {"Players", "Jugadores"},
            {"Viewers", "Espectadores"},
            {"State", "Estado"},
            {"Room NO.", "Cuarto NO."},
            {"Cancel", "Cancelar"},
            {"Coupon", "Cupón"},
            {"Credit Card", "Tarjeta de\r\nCrédito"},
            {"Withdrawal", "Retiro"},
            {"Withdraw", "Retirar"},
            {"Please enter the code.", "Por favor ingrese el código."},
            {"Confirm", "Confirmar"},
            {" has left the game", " dejó el juego."},
            {"left ", "ha dejado a "},
            {" times", " veces."},
            {"Wrong coupon code.\r\nPlease check code.", "El código de cupón incorrecto.\r\nPor favor, compruebe el código."},
            {"You tried over ", "Ha intentado más de "},
            {" times with\r\nwrong codes.\r\nPlease call us or send e-mail.", " veces con\r\nun código incorrecto.\r\nPor favor llamar o\r\nenviar correo electrónico."},
            {"OK. Charge", "OK. Cargo"},
            {"Fail to book", "Error al reservar"},
            {"Success to book", "El éxito de reservar"},
            {"Fail to enter the room", "Fallo al entrar en la cuarto"},
            {"Room is already exist.", "Cuarto ya está existiendo."},
            {"Not Enough Credit", "No hay suficiente crédito"},
            {"Seat is full", "Asiento está llena"},
            {" join the game", " unirse al juego."},
            {"You are already connected.", "Usted ya está conectado."},
            {"Being processed", "En trámite"},
            {"Incorrect password", "Contraseña incorrecta"},
            {"Incorrect id", "Identificación incorrecta"},
            {"Cashier", "Caja"},
            {"Photo", "Foto"},
            {"Option", "Opción"},
            {"Refresh", "Refrescar"},
            {"Wallet", "Billetera"},
            {"(for playing)", "(para jugar)"},
            {"empty", "vacío"},
            {"Create", "Crear"},
            {"Play", "Jugar"},
            {"Playing", "En juego"},
            {"Mute", "Mudo"},
            {"Voice", "Voz"},
            {"Female", "Femenino"},
            {"Male", "Masculino"},
            {"Auto recharge", "Auto recargar"},
            {"Player count", "Cantidad de\r\n jugadores"},
            {"Start", "Inicio"},
            {"Booking", "Reserva"},
            {"Waiting", "Esperar"},
            {"Sit out", "Levantarse"},
            {"Charge", "Cargo"},
            {"Time is over.", "El tiempo se ha acabado."},
            {"Log in", "Acceder"},
            {"ID", "ID"},
            {"Identification", "Identificación"},
            {"Password", "Contraseña"},
            {"Now Loading", "Ahora Cargando"},
            {"My hand", "Mi mano"},
            {"Dealer is", "Dealer es"},
            {"Winner is", "El ganador es"},
            {"is Fold", "es Fold"},
            {"is All-in", "es All-in"},
            {"is Bet", "es Bet"},
            {"is Call", "es Call"},
            {"is Check", "es Check"},
            {"is Raise", "es Raise"},
            {"Small Blind is", "Small Blind es"},
            {"Big Blind is", "Big Blind es"},
            {"Post Blind is", "Post Blind es"},
            {"Please wait for Reconnecting", "Por favor, espere a reconectar"},
            {"Reconnecting", "Reconectar"},
            {"History", "Historia"},
            {"Return Chip", "Devolver Chip"},
            {"Clear Denied\r\nPhoto List", "Borrar la lista\r\nde fotos denegado."},
            {"OK, Allowed", "OK, Permitió"},
            {"Failed to allow photo", "Fallado para permitir la foto"},
            {"Failed to allow Id", "Fallado para permitir Id"},
            {"Message\r\nList", "Lista de\r\nmensajes"},
            {"Write\r\nMessage", "Escribir\r\nmensaje"},
            {"Message List", "Lista de mensajes"},
            {"Write Message", "Escribir mensaje"},
            {"Please Wait", "Espere por favor"},
            {"Read more", "Leer más"},
            {"Loaded all messages", "Cargado todos los mensajes"},
            {"Send a message failed", "Enviar un mensaje falló"},
            {"Write message to ", "Escribir mensaje a "},
            {"New Message", "Nuevo Mensaje"},
            {"Delete", "Borrar"},
            {"Fail to delete message", "Error al borrar el mensaje"},
            {"Message block ID list", "Bloque de mensajes lista de ID"},
            {"Pause", "Pausa"},
            {"Pause Time", "Tiempo de pausa"},
            {"Photo block list", "Foto lista de bloqueo"},
            {"Report", "Informar"},
            {"Allow", "Permitir"},
            {"Deny", "Negar"},
            {"OK, Reported", "OK, Informó"},
            {"But, not be saved to List", "Pero, no se guardará a la lista"},
            {"(It has been already saved in List)", "(Ya se ha guardado en la lista)"},
            {"(The Max Count of List is 30)", "(El conde Max de lista es de 30)"},
            {"OK, Denied", "Aceptar, Denegado"},
            {"It is not saved to List", "No se guarda a la lista"},
            {"rejected message", "rechazado mensaje"},
            {"Only players can chat", "Sólo los jugadores pueden chatear"},
            {"Reply", "Responder"},
            {"Close", "Cerrar"},
            {"Content", "Contenido"},
            {"Date", "Fecha"},
            {"Daily", "Diario"},
            {"If you have less than {1} bonus, you can receive bonus (+ {0}) once each day.", "Si usted tiene menos de {1} bonus, puede recibir bonus(+ {0}) una vez en cada día."},
            {"Your ip ({0}) is denied.", "Su ip ({0}) es negada."},
            {"(You have tried to access more than {0} times with an invalid password)", "(Usted ha tratado de acceder a más de {0} veces con una contraseña no válida)"},
            {"Exiting", "Saliendo"},
            {"Has been saved.\r\nPlease restart the game to apply setting.", "Se ha guardado.\r\nPor favor, reinicie el juego para aplicar configuración."},
            {"Has been saved.\r\nPlease restart the game to apply setting.\r\n * Quit : double touch the back button.", "Se ha guardado.\r\nPor favor, reinicie el juego para aplicar configuración.\r\n * Salir: doble toque en el botón atrás."},
            {"Mode", "Modo"},
            {"Mobile", "Móvil"},
            {"Save", "Guardar"},
            {"PC / Tablet", "PC / Tableta"},
            {"Average", "Promedio"},
            {"Split", "División"},
            {"No split", "No división"},
            {"Ready", "Listo"},
            {"Modify\r\nHand", "Modificar\r\nMano"},
            {"Hand Rank", "Mano Rank"},
            {"Bet InterVal", "Bet Intervalo"},
            {"Call Interval", "Call Intervalo"},
            {"Fold Interval", "Fold Intervalo"},
            {"My hand probability", "Mi mano probabilidad"},
            {"Save as\r\nfile", "Guardar\r\ncomo file"},
            {"Open\r\nAuto file", "Abrir\r\nAuto file"},
            {"Max betting ratio", "El mayor porcentaje de la apuesta"},
            {"Select betting amount split", "Seleccione apuestas cantidad dividida"},
            {"Select calculate method", "Elija un método para calcular"},
            {"OK. Saved", "OK. Guardado"},
            {"Fail to save", "Fallo al guardar"},
            {"Load complete", "Cargar completo"},
            {"Fail to load", "No se cargará"},
            {"Please select the file", "Por favor seleccione file"},
            {"Do you want to overwrite?", "¿Quieres sobrescribir?"},
            {" save complete", " guardar completa"},
            {"Align", "Alinear"},
            {"Cascade", "Cascada"},
            {"Auto setting", "Ajuste\r\nde auto"},
            {"Room\r\nOption", "Cuarto\r\nOpción"},
            {"message", "mensaje"},
            {"Table type", "Tipo de mesa"},
            {"Type", "Tipo"},
            {"Background image", "Imagen de fondo"},
            {"Only auto", "Sólo auto"},
            {"Copy", "Copia"},
            {"Copied to clipboard.", "Copiado al portapapeles."},
            {"SIGN UP", "CREAR CUENTA"},
            {"FIND ID", "BUSCAR ID"},
            {"FIND PASSWORD", "BUSCAR CONTRASEÑA"},
            {"Open", "Abrir"},
            {"Do you want to exit the game?", "¿Quieres salir del juego?"},
            {"Resolution", "Resolución"},
            {"Please try again.", "Por favor vuelva a intentar."},
            {"Please make note of the ID and password.", "Por favor, tome nota de la ID y la contraseña."},
            {"Each ip can generate to guest ID to max", "Cada ip puede generar a Guest ID a un máximo de"},
            {"Please create the account or be the member.", "Por favor, cree una cuenta o ser el miembro."},
            {"The guest ID list in your ip", "La lista de Guest ID en su ip"},
            {"Not used for {0} days Guest ID will be deleted.", "No utilizado por {0} dias Guest ID serán borrados."},
            {"Guest password", "Guest contraseña"},
            {"Preferences", "Preferencias"},
            {"Language", "Idioma"},
            {"You can access after {0} hours.", "Puede acceder despues de las {0} horas."},
            {"Your profit", "Su ganancia"},
            {"My profit", "Mi ganancia"},
            {"Buy", "Comprar"},
            {"Quit", "Salir"},
            {"Find", "Buscar"},
            {"Manager profit", "Manager ganancia"},
            {"Bonus amount", "Bonus cantidad"},
            {"You are banned.", "Usted está baneado."},
            {"Modify", "Modificar"},
            {"Title has been modified.", "Título ha sido modificado."},
            {"{0} will be banned after this game.", "{0} será prohibido después de este juego."},
            {"Please set the fee under {0} %.", "Por favor, establece la tasa por debajo del {0} %."},
            {"Remaining room rental", "Alquiler de sala restante"},
            {"Select Server", "Seleccionar servidor"}
        };

        /// <summary>
        /// Whole-string lookup: returns the Spanish value only when the language is exactly "es"
        /// (ordinal, case-sensitive) and msg is a key, and returns msg itself in every other case,
        /// including an unknown key. E.g. with "es", Trans("Room") gives "Cuarto" while
        /// Trans("room") gives "room".
        /// </summary>
        public static string Trans(string msg)
        {
            string trans = string.Empty;
            // The language test runs first, so in any other language no dictionary call is made
            // and a null msg is returned as is; with "es", a null msg reaches ContainsKey, which
            // throws ArgumentNullException.
            if (Game1.EnvLanguage == "es" && dicSpanish.ContainsKey(msg))
            {
                trans = dicSpanish[msg];
            }
            else
            {
                trans = msg;
            }

            return trans;
        }

        /// <summary>
        /// Performs the same lookup as the single-argument Trans, then fills placeholders by
        /// position: paramArr[0] replaces every "{0}", paramArr[1] every "{1}", and so on.
        /// </summary>
        public static string Trans(string msg, params string[] paramArr)
        {
            string trans = string.Empty;
            if (Game1.EnvLanguage == "es" && dicSpanish.ContainsKey(msg))
            {
                trans = dicSpanish[msg];
            }
            else
            {
                trans = msg;
            }

            // Uses plain Replace, not string.Format, so placeholders may appear in any order, a
            // placeholder with no matching argument stays as literal text, and extra arguments are
            // ignored. E.g. Trans("Please set the fee under {0} %.", "5") gives "Please set the
            // fee under 5 %." in English and "Por favor, establece la tasa por debajo del 5 %."
            // with "es".
            for (int i = 0; i < paramArr.Length; i++)
            {
                // Replacement runs on the translated text, so each Spanish value must keep the
                // same placeholder numbers as its key; the daily bonus entry has {1} before {0}
                // and both still get filled.
                trans = trans.Replace("{" + i + "}", paramArr[i]);
            }

            return trans;
        }

        /// <summary>
        /// Translates a free-form text by substituting every key found anywhere in it, for messages
        /// that mix fixed phrases with names or numbers; in any language other than "es", msg is
        /// returned untouched.
        /// </summary>
        public static string TransSentence(string msg)
        {
            string trans = msg;
            if (Game1.EnvLanguage == "es")
            {                
                // Each key is replaced over the text left by earlier replacements, in the
                // dictionary's enumeration order. Short keys therefore also match inside longer
                // words and phrases, and for overlapping keys, such as "left " inside " has left
                // the game", the result depends on which one is applied first.
                foreach (string eng in dicSpanish.Keys)
                {
                    trans = trans.Replace(eng, dicSpanish[eng]);
                }
            }

            // A text that contains no key comes back unchanged.
            return trans;
        }
    }
}
