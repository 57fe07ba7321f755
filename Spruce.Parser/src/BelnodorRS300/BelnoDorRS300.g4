// Reads the text printout of a BelnoDor RS300 radon monitor: header lines, hourly readings, totals.
grammar BelnoDorRS300;

monitorFile : NL? header report NL? EOF ;

header
    : model NL version NL serial NL calib NL testId NL 'TAG:' tag NL
      startTime NL endTime NL address NL location NL testedBy NL
    ;

model : 'BelnoDor' ID ;

tag : value? ;

version : 'VERSION' NUMBER ;

serial : 'SERIAL' 'NO.' value ;

calib : 'CALIBRATED' value ;

testId : 'TEST' 'NO.' NUMBER ;

value : NUMBER | DATE | ID ;

identifier : (~NL)+ ;

report : 'HR' identifier NL reportline+ reporttotals? ;

reportline : Hour=NUMBER T=flag AC=flag B=flag Bqm3=NUMBER Alpha=NUMBER NL ;

reporttotals : 'AVG:' avg=NUMBER NL 'MIN:' min=NUMBER NL 'MAX:' max=NUMBER ;

startTime : 'START:' DATE TIME ;

endTime : 'END:' DATE TIME ;

address : 'ADDRESS:' identifier? ;

location : 'LOCATION:' identifier? ;

testedBy : 'TESTED' 'BY:' identifier? ;

flag : '*' | '-' ;

DATE : [0-9]+ '/' [0-9]+ '/' [0-9]+ ;
TIME : [0-9]+ ':' [0-9]+ ;
NUMBER : [0-9]+ ('.' [0-9]+)? ;
ID : [A-Za-z] [A-Za-z0-9_/\-]* ;
NL : ([\r\n] [ \t\f]*)+ ;
WS : [ \t\f]+ -> channel(HIDDEN) ;
OTHER : . ;
