// Reads the text printout of a SunNuclear 1027 radon monitor: banner, tag lines, test details, readings grid, average.
grammar SunNuclear1027;

monitorFile : NL? header report NL? EOF ;

header
    : signature NL tagline1 NL tagline2 NL startDate NL startTime NL endDate NL endTime NL
      serial NL location NL
    ;

signature : PHRASE ;

tagline1 : (~NL)+ ;

tagline2 : (~NL)+ ;

startDate : 'START DATE:' DATE ;

startTime : 'START TIME:' TIME ;

endDate : 'END DATE:' DATE ;

endTime : 'END TIME:' TIME ;

serial : 'SERIAL:' NUMBER ;

location : 'LOCATION:' (~NL)* ;

measureUnit : 'UNITS:' UNIT ;

timeInterval : 'INTERVAL:' NUMBER 'HR' ;

report : measureUnit NL timeInterval NL (reportcell+ NL)+ reporttotals? ;

reportcell : Measure=NUMBER F=flags? ;

reporttotals : 'AVERAGE:' avg=NUMBER ;

flags : FLAGS ;

UNIT : 'pCi/l' | 'Bq/m3' ;
FLAGS : [TP]+ ;
DATE : [0-9]+ '/' [0-9]+ '/' [0-9]+ ;
TIME : [0-9]+ ':' [0-9]+ ;
NUMBER : [0-9]+ ('.' [0-9]+)? ;
PHRASE : WORDSTART WORDCHAR* (' '+ WORDSTART WORDCHAR*)* ;
fragment WORDSTART : [A-Za-z.,'&/()#\-] ;
fragment WORDCHAR : [A-Za-z0-9.,'&/()#\-] ;
NL : ([\r\n] [ \t\f]*)+ ;
WS : [ \t\f]+ -> channel(HIDDEN) ;
OTHER : . ;
